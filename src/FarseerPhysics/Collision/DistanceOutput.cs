using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Output for Distance.
    /// </summary>
    public struct DistanceOutput
    {
        public int Iterations;

        /// <summary>
        /// Closest point on shapeA
        /// </summary>
        public FVector2 PointA;

        /// <summary>
        /// Closest point on shapeB
        /// </summary>
        public FVector2 PointB;

        /// <summary>
        /// Length from PointA to PointB; zero when the shapes overlap.
        /// </summary>
        public float Distance;
    }
}
