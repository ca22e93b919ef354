/*
 * Flags enum whose only member, Explosion, occupies bit 0.
 */
using System;

namespace FarseerPhysics.Common.PhysicsLogic
{
    [Flags]
    public enum PhysicsLogicType
    {
        Explosion = (1 << 0), //1
    }
}
