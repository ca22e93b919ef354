// Stand-in for the DragonBones runtime classes that the DragonBones fragment in src/ names but does not hold
// (library not rebuilt): they only appear as member types of IAnimateble and IArmatureDisplay.

namespace DragonBones
{
    public class WorldClock
    {
    }

    public class Armature
    {
    }

    public class Animation
    {
    }
}
