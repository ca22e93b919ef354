/// <summary>
/// Struct carrying a single bool result, which is false unless something sets it.
/// </summary>
public struct CanRemoveGarbageRequest
{
    public bool result;
}
