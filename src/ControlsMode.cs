/// <summary>
/// Five control schemes: three Auto variants, then Manual and FullAuto.
/// </summary>
public enum ControlsMode
{
    Auto,
    AutoExplicitDirection,
    AutoHoldRun,
    Manual,
    FullAuto
}
