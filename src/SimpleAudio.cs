using Assets.Scripts.NewSystem;
using UnityEngine;

/// <summary>
/// The game's clips by ClipType, loaded from Resources/Sounds/&lt;name&gt;.
/// </summary>
public static class SimpleAudio
{
    public static AudioClip GetClip(ClipType type)
    {
        return Resources.Load<AudioClip>("Sounds/" + type);
    }

    /// <summary>
    /// Plays the clip once as an effect.
    /// </summary>
    public static void Play(ClipType type)
    {
        SoundService.Instance.PlaySound(GetClip(type), 0f, 1f, AudioLayer.Fx);
    }
}
