// Stand-in for UnityEngine.Time: game time of the frame loop, one frame being 1/30 s scaled by timeScale, and real time.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 30.0;

        internal static double s_Time;
        internal static double s_DeltaTime = FrameSeconds;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return (float)s_DeltaTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get { return s_FrameCount; } }
        // Real time goes on at 1/30 s a frame whatever the time scale.
        public static float unscaledDeltaTime { get { return (float)FrameSeconds; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_DeltaTime = FrameSeconds;
        }
    }
}
