// Stand-in for Unity's Random (UnityEngine): a seedable generator (System.Random underneath, not Unity's sequence).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        public static float value { get { return (float)s_Rng.NextDouble(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return minInclusive + s_Rng.Next(maxExclusive - minInclusive);
            }
            if (maxExclusive < minInclusive)
            {
                return minInclusive - s_Rng.Next(minInclusive - maxExclusive);
            }
            return minInclusive;
        }
    }
}
