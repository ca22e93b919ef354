using FarseerPhysics.Common;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Used to warm start Distance.
    /// Set count to zero on first call.
    /// </summary>
    public struct SimplexCache
    {
        /// <summary>
        /// length or area
        /// </summary>
        public float Metric;

        /// <summary>
        /// vertices on shape A
        /// </summary>
        public FixedArray3<byte> IndexA;

        /// <summary>
        /// vertices on shape B
        /// </summary>
        public FixedArray3<byte> IndexB;

        /// <summary>
        /// Count 0 forces a cold start; at most three indices fit per shape.
        /// </summary>
        public ushort Count;
    }
}
