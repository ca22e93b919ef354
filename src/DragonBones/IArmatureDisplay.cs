/*
 * Internal contract exposing an armature and its animation, plus a clear hook.
 */
namespace DragonBones
{
    /// <internal/>
    public interface IArmatureDisplay
    {
        Armature armature { get; }
        Animation animation { get; }
        void _onClear();
    }
}
