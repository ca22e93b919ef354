/// <summary>
/// How collision groups are defined: none, from a preset file, or manually.
/// </summary>
public enum CollisionGroupDef
{
    None,
    PresetFile,
    Manually
}
