/*
 * String keys for three currencies: Coins, Health and Nuts.
 */
namespace RaceForNuts
{
    public static class IngameCurrency
    {
        public const string Coins = "Coins";
        public const string Health = "Health";
        public const string Nuts = "Nuts";
    }
}
