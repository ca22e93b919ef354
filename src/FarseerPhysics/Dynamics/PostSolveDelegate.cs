/*
 * Callback receiving a Contact and its ContactVelocityConstraint.
 */
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    public delegate void PostSolveDelegate(Contact contact, ContactVelocityConstraint impulse);
}
