/// <summary>
/// Request naming a target MapObject, with an int result field.
/// </summary>
public struct MapObjectCurrentStateRequest {
    public int result;
    public MapObject target;
}
