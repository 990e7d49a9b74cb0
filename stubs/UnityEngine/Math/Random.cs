// Stand-in for the Unity engine (not Unity's code): UnityEngine.Random (seedable xorshift128).
namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random() { InitState(0); }

        public static void InitState(int seed)
        {
            // Spread the seed over the four state words (a simple linear generator).
            uint v = (uint)seed;
            s0 = v; s1 = v = v * 1812433253u + 1u; s2 = v = v * 1812433253u + 1u; s3 = v * 1812433253u + 1u;
            if ((s0 | s1 | s2 | s3) == 0) s3 = 1;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // A float in [0, 1], both ends included.
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // max excluded; min == max gives min; max < min gives a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(Next() % (uint)((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(Next() % (uint)((long)minInclusive - maxExclusive)));
        }
    }
}
