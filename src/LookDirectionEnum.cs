/// <summary>
/// Facing direction, Left or Right; Left is the zero default.
/// </summary>
public enum LookDirectionEnum
{
    Left,
    Right
}
