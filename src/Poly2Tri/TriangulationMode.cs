/*
 * Triangulation modes Unconstrained, Constrained and Polygon.
 */
namespace Poly2Tri
{
    public enum TriangulationMode
    {
        Unconstrained,
        Constrained,
        Polygon
    }
}
