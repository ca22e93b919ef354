/*
 * Shape kinds numbered 0 to 3; Unknown is -1, and TypeCount, 4, equals the number of real kinds.
 */
namespace FarseerPhysics.Collision.Shapes
{
    public enum ShapeType
    {
        Unknown = -1,
        Circle = 0,
        Edge = 1,
        Polygon = 2,
        Chain = 3,
        TypeCount = 4,
    }
}
