/*
 * Declares three curve enums: continuity as Smooth or Step, five loop types, and three tangent
 * modes.
 */
namespace Microsoft.Xna.Framework
{
    public enum CurveContinuity
    {
        Smooth,
        Step
    }

    public enum CurveLoopType
    {
        Constant,
        Cycle,
        CycleOffset,
        Oscillate,
        Linear
    }

    public enum CurveTangent
    {
        Flat,
        Linear,
        Smooth
    }
}
