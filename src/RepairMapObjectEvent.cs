/// <summary>
/// Event struct carrying a MapObjectEnum type.
/// </summary>
public struct RepairMapObjectEvent
{
    public MapObjectEnum type;
}
