/// <summary>
/// Struct carrying a single bool result, which is false unless set.
/// </summary>
public struct PlayRequest
{
    public bool result;
}
