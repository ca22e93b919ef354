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

        // Float range: both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)(s_Source.Next(int.MaxValue) / (double)(int.MaxValue - 1));
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Seeds the shared source, so a run can be repeated.
        public static void InitState(int seed)
        {
            s_Source = new System.Random(seed);
        }

        // Called from Engine.Reset: a fresh, unseeded source, as at engine start.
        internal static void ResetState()
        {
            s_Source = new System.Random();
        }
    }
}
