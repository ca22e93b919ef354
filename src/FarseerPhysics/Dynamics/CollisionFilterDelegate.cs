/*
 * Predicate over two fixtures that returns a bool.
 */
namespace FarseerPhysics.Dynamics
{
    public delegate bool CollisionFilterDelegate(Fixture fixtureA, Fixture fixtureB);
}
