/// <summary>
/// Looping modes None, PingPong and Circular; None is the zero default.
/// </summary>
public enum LoopType
{
    None,
    PingPong,
    Circular
}
