/*
 * Internal choice of clip operation: intersect, union or difference.
 */
namespace FarseerPhysics.Common.PolygonManipulation
{
    internal enum PolyClipType
    {
        Intersect,
        Union,
        Difference
    }
}
