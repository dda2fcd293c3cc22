// Stand-in for Unity's Random: a process-wide pseudo-random source (seeded from the clock, as Unity is).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) =>
            min < max ? rng.Next(min, max) : min > max ? max + 1 + rng.Next(min - max) : min;

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = v.sqrMagnitude;
                    if (sqr > 1e-6f && sqr <= 1f)
                    {
                        return v / (float)System.Math.Sqrt(sqr);
                    }
                }
            }
        }
    }
}
