/*
 * Callback receiving two FixtureProxy structs by ref, so they are not copied and can be changed.
 */
namespace FarseerPhysics.Dynamics
{
    public delegate void BroadphaseDelegate(ref FixtureProxy proxyA, ref FixtureProxy proxyB);
}
