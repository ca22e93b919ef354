/*
 * Holds a face given by vertex indices i1 and i2 and points v1 and v2, its normal, and two side
 * normals, each paired with an offset.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    public struct ReferenceFace
    {
        public FVector2 normal;
        public int i1, i2;
        public FVector2 sideNormal1;
        public float sideOffset1;
        public FVector2 sideNormal2;
        public float sideOffset2;
        public FVector2 v1, v2;
    }
}
