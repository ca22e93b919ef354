/// <summary>
/// Six terrain fill modes, from Closed and Skirt to the fill-only variants.
/// </summary>
public enum Ferr2DT_FillMode
{
    Closed,
    Skirt,
    None,
    InvertedClosed,
    FillOnlyClosed,
    FillOnlySkirt

}
