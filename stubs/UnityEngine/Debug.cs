// Stand-in for UnityEngine.Debug: the release build, as on the phone, that logs to standard error,
// so that standard output stays the screen.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}
