/*
 * Manifold kinds Circles, FaceA and FaceB, stored in Manifold.Type.
 */
namespace FarseerPhysics.Collision
{
    public enum ManifoldType
    {
        Circles,
        FaceA,
        FaceB
    }
}
