/*
 * Bit flags that can be OR-combined; only bits 0, 2 and 4 are assigned.
 */
using System;

namespace FarseerPhysics.Dynamics
{
    [Flags]
    public enum WorldFlags
    {
        NewFixture = (1 << 0), //1
        ClearForces = (1 << 2), //4
        SubStepping = (1 << 4) // 16
    }
}
