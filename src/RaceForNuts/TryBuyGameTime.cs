/*
 * Struct carrying a single bool result, which is false by default.
 */
namespace RaceForNuts
{
    public struct TryBuyGameTime
    {
        public bool result;
    }
}
