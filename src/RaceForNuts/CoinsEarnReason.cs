/*
 * Reason a coin award is made, LevelComplete or RemoveGarbage, carried by EarnCoins.
 */
namespace RaceForNuts
{
    public enum CoinsEarnReason
    {
        LevelComplete,
        RemoveGarbage
    }
}
