// Stand-in for the Unity engine: Random, written from its callers in this project.

namespace UnityEngine
{
    public static class Random
    {
        static int _seed = System.Environment.TickCount;
        static System.Random _random = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                _random = new System.Random(value);
            }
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
