// Stand-in for UnityEngine.Time: game time that advances 1/60 s a frame (StubHost drives it), never the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledTime;
        internal static double unscaledTime;
        internal static float scale = 1f;
        internal static int frames;

        internal static double unscaledTimeValue { get { return unscaledTime; } }

        public static float time { get { return (float)scaledTime; } }
        public static float deltaTime { get { return StubHost.FrameTime * scale; } }
        public static float unscaledDeltaTime { get { return StubHost.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)unscaledTime; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
    }
}
