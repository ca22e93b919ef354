// Stand-in for UnityEngine.RigidbodyType2D, RigidbodyConstraints2D and ForceMode2D (engine not rebuilt): the engine's values.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }
}
