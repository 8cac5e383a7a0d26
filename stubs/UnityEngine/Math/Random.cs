// Stand-in for UnityEngine.Random (the Unity engine is not available here): the members the project calls.
namespace UnityEngine
{
    public static partial class Random
    {
        static System.Random s_Random => System.Random.Shared;

        public static float value => (float)s_Random.NextDouble();

        // Float range includes both ends.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Int range excludes max; when min > max the result lies in (max, min]; when equal it is min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(s_Random.NextDouble() * ((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(s_Random.NextDouble() * ((long)minInclusive - maxExclusive)));
            return minInclusive;
        }
    }
}
