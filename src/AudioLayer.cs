/// <summary>
/// Audio channels Music, Fx and Player; Music is the zero default.
/// </summary>
public enum AudioLayer {
    Music,
    Fx,
    Player
}
