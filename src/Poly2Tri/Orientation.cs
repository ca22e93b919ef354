namespace Poly2Tri
{
    /**
     * <summary>
     * Functions and predicates related to a 2D orientation. Orientation. Collinear is used for geometrical calculations. If you are intested
     * in topological orientation use <see cref="TriangulationPoint.Orientation"/>
     * </summary>
     */

    public enum Orientation
    {
        /// <summary>
        /// Separate type from the CDT Orientation; equal members do not convert implicitly.
        /// </summary>
        CW,
        CCW,
        Collinear
    }
}
