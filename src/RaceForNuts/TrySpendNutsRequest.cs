/*
 * Holds a nuts amount together with a bool result field.
 */
namespace RaceForNuts
{
    public struct TrySpendNutsRequest
    {
        public int amount;
        public bool result;
    }
}
