/*
 * Gravity modes Linear and DistanceSquared; Linear is the zero default.
 */
namespace FarseerPhysics.Controllers
{
    public enum GravityType
    {
        Linear,
        DistanceSquared
    }
}
