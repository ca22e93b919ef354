// Stand-in for UnityEngine.Random (engine not rebuilt): the engine's shared random source.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Source = new System.Random();

        // Integer range: min inclusive, max exclusive (min when max == min).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return minInclusive + s_Source.Next(maxExclusive - minInclusive);
            }
            if (maxExclusive == minInclusive)
            {
                return minInclusive;
            }
            // Reversed bounds: a value in (max, min].
            return minInclusive - s_Source.Next(minInclusive - maxExclusive);
        }

        // Called from Engine.Reset: a fresh, unseeded source, as at engine start.
        internal static void ResetState()
        {
            s_Source = new System.Random();
        }
    }
}
