// Stand-in for the Unity engine: Random, written from its callers in this project.

namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        public static int seed
        {
            set { _random = new System.Random(value); }
        }

        public static float value { get { return (float)_random.NextDouble(); } }

        public static int Range(int min, int max)
        {
            return max > min ? min + _random.Next(max - min) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
