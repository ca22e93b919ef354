/*
 * Callback taking a single Body and returning nothing.
 */
namespace FarseerPhysics.Dynamics
{
    public delegate void BodyDelegate(Body body);
}
