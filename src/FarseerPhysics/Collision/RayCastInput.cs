using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Ray-cast input data. The ray extends from p1 to p1 + maxFraction * (p2 - p1).
    /// </summary>
    public struct RayCastInput
    {
        /// <summary>
        /// MaxFraction 1 reaches Point2; 0.5 stops halfway along the segment.
        /// </summary>
        public FVector2 Point1;
        public FVector2 Point2;
        public float MaxFraction;
    }
}
