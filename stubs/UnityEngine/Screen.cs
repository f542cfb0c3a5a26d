// Stand-in for UnityEngine.Screen and UnityEngine.SystemInfo: a 480 x 800 portrait phone screen and the
// description of a mid-range Android device.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }

    public static class SystemInfo
    {
        // Megabytes, as Unity reports them.
        public static int systemMemorySize { get { return 1024; } }
        public static int graphicsMemorySize { get { return 256; } }
    }
}
