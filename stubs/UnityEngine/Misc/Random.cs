// Stand-in for UnityEngine.Random (engine stand-in): a shared pseudo-random source.
namespace UnityEngine
{
    /// <summary>Random numbers: float ranges include both ends, int ranges exclude the maximum.</summary>
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        private const int Steps = 1 << 24;

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return Source.Next(0, Steps + 1) / (float)Steps; }
        }

        /// <summary>A float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>An int in [minInclusive, maxExclusive); min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive < maxExclusive ? Source.Next(minInclusive, maxExclusive) : minInclusive;
        }
    }
}
