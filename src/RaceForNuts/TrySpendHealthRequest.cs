/*
 * Struct carrying a single bool result, which is false by default.
 */
namespace RaceForNuts
{
    public struct TrySpendHealthRequest
    {
        public bool result;
    }
}
