/// <summary>
/// Event struct naming the target MapObject.
/// </summary>
public struct RemoveGarbageEvent
{
    public MapObject target;
}
