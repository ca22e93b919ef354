namespace FarseerPhysics.Common.Decomposition.CDT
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
        /// CW is zero; separate from Poly2Tri.Orientation despite identical members.
        /// </summary>
        CW,
        CCW,
        Collinear
    }
}
