/*
 * Struct holding a single int level field.
 */
namespace RaceForNuts
{
    public struct CurrentLevelRequest
    {
        public int level;
    }
}
