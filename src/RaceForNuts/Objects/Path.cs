/*
 * Non-generic Path over PathNode points, the base of MovePath.
 */
namespace RaceForNuts.Objects
{
    public class Path : Path<PathNode>
    { }
}
