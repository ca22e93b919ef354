/*
 * Coin award made of an amount plus a CoinsEarnReason.
 */
namespace RaceForNuts
{
    public struct EarnCoins
    {
        public int amount;
        public CoinsEarnReason reason;
    }
}
