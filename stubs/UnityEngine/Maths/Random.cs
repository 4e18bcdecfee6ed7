// Plain stand-in for the engine (UnityEngine): Random, a seedable deterministic number source.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        private static int currentSeed;
        private static uint s0, s1, s2, s3;

        static Random()
        {
            seed = 0;
        }

        // Setting the seed restarts the sequence, so the same seed gives the same numbers.
        public static int seed
        {
            get { return currentSeed; }
            set
            {
                currentSeed = value;
                // spread the seed over the xorshift state (never all zero)
                uint x = (uint)value;
                s0 = x;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (Next() & 0x7FFFFFu) / (float)0x7FFFFFu; }
        }

        // min..max−1: max is excluded (min when they are equal).
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (max < min)
            {
                return max + 1 + (int)(Next() % (uint)(min - max));
            }
            return min + (int)(Next() % (uint)(max - min));
        }
    }
}
