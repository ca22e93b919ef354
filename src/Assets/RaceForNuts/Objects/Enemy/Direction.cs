/*
 * Movement axis, Vertical or Horizontal; Vertical is the zero default.
 */
namespace Assets.RaceForNuts.Objects.Enemy
{
    public enum Direction
    {
        Vertical,
        Horizontal,
    };
}
