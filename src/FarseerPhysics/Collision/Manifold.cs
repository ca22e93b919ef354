using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// A manifold for two touching convex shapes.
    /// </summary>
    public struct Manifold
    {
        /// <summary>
        /// The local point usage depends on the manifold type:
        /// -e_circles: the local center of circleA
        /// -e_faceA: the center of faceA
        /// -e_faceB: the center of faceB
        /// Similarly the local normal usage:
        /// -e_circles: not used
        /// -e_faceA: the normal on polygonA
        /// -e_faceB: the normal on polygonB
        /// We store contacts in this way so that position correction can account for movement,
        /// which is important for continuous physics
        /// </summary>
        public FVector2 LocalNormal;

        public FVector2 LocalPoint;
        /// <summary>
        /// Ranges 0 to 2; entries in Points beyond PointCount hold stale data.
        /// </summary>
        public int PointCount;

        /// <summary>
        /// Stores up to two points
        /// </summary>
        public FixedArray2<ManifoldPoint> Points;

        /// <summary>
        /// Selects how LocalPoint and LocalNormal are read; Circles is the zero default.
        /// </summary>
        public ManifoldType Type;
    }
}
