/*
 * Callback over two fixtures that returns nothing.
 */
namespace FarseerPhysics.Dynamics
{
    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);
}
