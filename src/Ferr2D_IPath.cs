/// <summary>
/// Contract for a path rebuilt by Build, with an option for a full rebuild.
/// </summary>
public interface Ferr2D_IPath
{
    void Build(bool aFullRebuild);
}
