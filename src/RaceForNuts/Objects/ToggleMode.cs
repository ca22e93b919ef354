/*
 * Toggle behaviors Normal, Toggle and ManualOff; Normal is the zero default.
 */
namespace RaceForNuts.Objects
{
    public enum ToggleMode
    {
        Normal,
        Toggle,
        ManualOff
    }
}
