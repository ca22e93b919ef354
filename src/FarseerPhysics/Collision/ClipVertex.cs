using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    // Used for computing contact manifolds.
    public struct ClipVertex
    {
        /// <summary>
        /// ID travels with the point so clipping keeps the features that produced it.
        /// </summary>
        public ContactID ID;
        public FVector2 V;
    }
}
