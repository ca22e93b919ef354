/// <summary>
/// Terrain edge directions; the four sides take values 0 to 3, and None is set apart at 100.
/// </summary>
public enum Ferr2DT_TerrainDirection
{
    Top,
    Left,
    Right,
    Bottom,
    None = 100
}
