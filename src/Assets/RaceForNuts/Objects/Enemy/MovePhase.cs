/*
 * Movement phases Forward, Backward and Pause; Forward is the zero default.
 */
namespace Assets.RaceForNuts.Objects.Enemy
{
    public enum MovePhase
    {
        Forward,
        Backward,
        Pause
    }
}
