/*
 * Level end totals: nuts and coins earned, and whether health was returned.
 */
namespace RaceForNuts
{
    public struct LevelFinishedEvent
    {
        public int NutsEarned;
        public int CoinsEarned;
        public bool HealthReturned;
    }
}
