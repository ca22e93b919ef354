/// <summary>
/// Names fifteen sound clips covering movement, pickups, death, dialog and loading screens, and
/// garbage removal.
/// </summary>
public enum ClipType
{
    Jump,
    Land,
    Land_High,
    CoinCollect,
    ManaCollect,
    NutCollect,
    Die,
    WallSlide,
    Run,
    Click,
    DialogOpen,
    DialogClose,
    LoadingOpen,
    LoadingClose,
    GarbageRemove
}
