using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Ray-cast output data. The ray hits at p1 + fraction * (p2 - p1), where p1 and p2
    /// come from RayCastInput.
    /// </summary>
    public struct RayCastOutput
    {
        public FVector2 Normal;
        /// <summary>
        /// Point1 (0,0), Point2 (4,0) and Fraction 0.25 give hit point (1,0).
        /// </summary>
        public float Fraction;
    }
}
