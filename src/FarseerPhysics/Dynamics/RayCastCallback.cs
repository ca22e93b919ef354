using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Delegate for use when quering the world for all Fixtures that are hit by the RayCast
    /// </summary>
    /// <param name="fixture">The Fixture hit by the ray</param>
    /// <param name="point">The point of initial intersection</param>
    /// <param name="normal">The normal vector at the point of intersection</param>
    /// <param name="fraction">The fractional length along the ray of the intersection</param>
    /// <returns>Return -1 to ignore the current fixture
    /// Return 0 to terminate the ray cast
    /// Return 1 to Continue. You may return the fraction to clip the ray for the next raycast</returns>
    public delegate float RayCastCallback(Fixture fixture, FVector2 point, FVector2 normal, float fraction);
}
