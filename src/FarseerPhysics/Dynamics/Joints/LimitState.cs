/*
 * Joint limit states Inactive, AtLower, AtUpper and Equal.
 */
namespace FarseerPhysics.Dynamics.Joints
{
    public enum LimitState
    {
        Inactive,
        AtLower,
        AtUpper,
        Equal
    }
}
