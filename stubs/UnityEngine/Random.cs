// Stand-in for UnityEngine.Random: a seedable pseudo-random source (System.Random underneath).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        public static float value { get { return (float)s_Rng.NextDouble(); } }

        // Float range is inclusive of both ends, int range excludes max (as Unity documents).
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return s_Rng.Next(minInclusive, maxExclusive);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
