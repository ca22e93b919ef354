/*
 * Flags enum with one bit per controller kind, so several kinds can be OR-combined into one mask.
 */
using System;

namespace FarseerPhysics.Controllers
{
    [Flags]
    public enum ControllerType
    {
        GravityController = (1 << 0), //1
        VelocityLimitController = (1 << 1), //2
        AbstractForceController = (1 << 2), //4
        BuoyancyController = (1 << 3) //8
    }
}
