using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    public struct ManifoldPoint
    {
        public ContactID Id;

        /// <summary>
        /// Usage depends on the manifold type:
        /// -e_circles: the local center of circleB
        /// -e_faceA: the local center of circleB or the clip point of polygonB
        /// -e_faceB: the clip point of polygonA
        /// </summary>
        public FVector2 LocalPoint;

        /// <summary>
        /// Kept between steps to warm start the solver, matched by Id.
        /// </summary>
        public float NormalImpulse;
        public float TangentImpulse;
    }
}
