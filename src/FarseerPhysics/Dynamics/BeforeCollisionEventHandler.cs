/*
 * Callback over two fixtures that returns a bool; no contact is passed.
 */
namespace FarseerPhysics.Dynamics
{
    public delegate bool BeforeCollisionEventHandler(Fixture fixtureA, Fixture fixtureB);
}
