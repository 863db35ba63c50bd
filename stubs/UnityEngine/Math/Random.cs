// Stand-in for Unity's Random (UnityEngine): static random generator over System.Random; InitState(seed) makes runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        // Unity seeds from the clock at startup; the stand-in starts from a fixed seed so runs are reproducible.
        static System.Random s_Rng = new System.Random(0);
        static int s_Seed;
        static readonly object s_Lock = new object();

        public static void InitState(int seed) { lock (s_Lock) { s_Seed = seed; s_Rng = new System.Random(seed); } }
        public static int seed { get => s_Seed; set => InitState(value); }

        // Uniform in [0, 1], both ends inclusive.
        public static float value { get { lock (s_Lock) return (float)(s_Rng.Next() / (double)(int.MaxValue - 1)); } }

        // Both ends inclusive; the bounds may be given in either order.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        // max is exclusive; equal bounds return min; min > max gives a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (s_Lock)
            {
                if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(s_Rng.NextDouble() * ((long)maxExclusive - minInclusive)));
                return (int)(minInclusive - (long)(s_Rng.NextDouble() * ((long)minInclusive - maxExclusive)));
            }
        }
    }
}
