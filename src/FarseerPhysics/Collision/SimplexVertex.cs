using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    internal struct SimplexVertex
    {
        public int IndexA; // wA index
        public int IndexB; // wB index

        /// <summary>
        /// W is WB minus WA, a point of the Minkowski difference.
        /// </summary>
        public FVector2 W;

        public FVector2 WA; // support point in proxyA
        public FVector2 WB; // support point in proxyB

        //barycentric coordinate for closest point
        public float A;
    }
}
