/*
 * Enumerates eighteen joint kinds: eleven plain ones from Revolute to Rope, then seven
 * Fixed-prefixed ones from FixedMouse to FixedFriction.
 */
namespace FarseerPhysics.Dynamics.Joints
{
    public enum JointType
    {
        Revolute,
        Prismatic,
        Distance,
        Pulley,
        Gear,
        Wheel,
        Weld,
        Friction,
        Slider,
        Angle,
        Rope,
        FixedMouse,
        FixedRevolute,
        FixedDistance,
        FixedLine,
        FixedPrismatic,
        FixedAngle,
        FixedFriction
    }
}
