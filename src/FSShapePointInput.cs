/// <summary>
/// Selects whether shape points come from a Vector2 list or a Transform.
/// </summary>
public enum FSShapePointInput
{
    Vector2List,
    Transform
}
