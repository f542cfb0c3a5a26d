// Stand-in for UnityEngine.Random: random numbers from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // An int in [min, max): max is exclusive, as in Unity; min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }
    }
}
