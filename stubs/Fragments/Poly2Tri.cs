// Stand-in for the Poly2Tri triangulation classes that the Poly2Tri_CS fragment in src/ names but does not hold
// (library not rebuilt): they only appear as member types of the Triangulatable interface.

namespace Poly2Tri_CS.Triangulation
{
    public class TriangulationPoint
    {
    }

    public abstract class TriangulationContext
    {
    }
}

namespace Poly2Tri_CS.Triangulation.Delaunay
{
    public class DelaunayTriangle
    {
    }
}
