// Stand-in for UnityEngine's Random (Unity is not here): written from the game's callers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random(0);

        public static float value => (float)(source.Next() / (double)(int.MaxValue - 1));

        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * value;

        internal static void Reset(int seed)
        {
            source = new System.Random(seed);
        }
    }
}
