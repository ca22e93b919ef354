/*
 * Axis result holding its EPAxisType, an index and the separation along it.
 */
namespace FarseerPhysics.Collision
{
    public struct EPAxis
    {
        public EPAxisType Type;
        public int Index;
        public float Separation;
    }
}
