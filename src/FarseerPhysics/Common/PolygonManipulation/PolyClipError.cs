/*
 * Result codes for polygon clipping, with None meaning no error.
 */
namespace FarseerPhysics.Common.PolygonManipulation
{
    public enum PolyClipError
    {
        None,
        DegeneratedOutput,
        NonSimpleInput,
        BrokenResult
    }
}
