/// <summary>
/// Event struct carrying a MapObjectEnum type and a bool state.
/// </summary>
public struct HilightMapObjectEvent
{
    public MapObjectEnum type;
    public bool state;
}
