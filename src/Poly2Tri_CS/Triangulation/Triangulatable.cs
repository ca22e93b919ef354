using System.Collections.Generic;
using Poly2Tri_CS.Triangulation.Delaunay;

namespace Poly2Tri_CS.Triangulation
{
    /*
     * <summary>
     * Interface used to define what a TriangulationContext works on should implement.
     * This is used to triangulate polyline or arbitrary amount of points without holes.
     * </summary>
     */

    public interface Triangulatable
    {
        /// <summary>
        /// Get-only references, but callers can still change the lists' contents.
        /// </summary>
        IList<TriangulationPoint> Points { get; }
        IList<DelaunayTriangle> Triangles { get; }
        /// <summary>
        /// Resolves to Poly2Tri_CS.Triangulation.TriangulationMode, not the Poly2Tri enum of that
        /// name.
        /// </summary>
        TriangulationMode TriangulationMode { get; }

        void PrepareTriangulation(TriangulationContext tcx);
        void AddTriangle(DelaunayTriangle t);
        void AddTriangles(IEnumerable<DelaunayTriangle> list);
        void ClearTriangles();
    }
}
