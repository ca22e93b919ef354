/*
 * Internal contract for objects advanced by elapsed time and told when added to or removed from a
 * WorldClock.
 */
namespace DragonBones
{
    /// <internal/>
    public interface IAnimateble
    {
        void AdvanceTime(float passedTime);
        void _onAdd(WorldClock value);
        void _onRemove();
    }
}
