// Stand-in for Unity's Random (UnityEngine): random numbers from System.Random; InitState seeds it.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        // 0..1, both ends included, as in Unity.
        public static float value { get { return generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

        public static int Range(int minInclusive, int maxExclusive) { return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive; }
    }
}
