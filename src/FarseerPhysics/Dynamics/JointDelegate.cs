/*
 * Callback taking a single FarseerJoint and returning nothing.
 */
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Dynamics
{
    public delegate void JointDelegate(FarseerJoint joint);
}
