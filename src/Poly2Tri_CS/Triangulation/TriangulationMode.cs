namespace Poly2Tri_CS.Triangulation
{
    /**
     * Different Triangulation Modes that can be used to extend the
     * functionality of the triangulation.
     */

    public enum TriangulationMode
    {
        /// <summary>
        /// Unconstrained is zero, so any unset mode field takes this member.
        /// </summary>
        Unconstrained,      // Unconstrained point set tesselation. Should not be used solely to test this library since it uses no edges
        Constrained,        // Uses edges to preserve the input as it was osberved.
        Polygon             // Conforming Delaunay triangulation. Allows modification of the original polygon shape. WARNING: this is NOT TRUE YET.
    }
}
