// Stand-in for Unity's Time (engine not available here): the host's simulated clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue, realtime, fixedTimeValue;
        internal static bool inFixedStep;
        static float frameDelta, unscaledDelta;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float time { get { return (float)(inFixedStep ? fixedTimeValue : timeValue); } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        /// <summary>
        /// Inside a fixed step this still gives the frame's value, unlike Unity, which gives the
        /// fixed step's unscaled length.
        /// </summary>
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float realtimeSinceStartup { get { return (float)realtime; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            unscaledDelta = frameTime;
            frameDelta = frameTime * timeScale;
            realtime += frameTime;
            timeValue += frameDelta;
        }

        internal static void Reset()
        {
            timeValue = realtime = fixedTimeValue = 0;
            frameDelta = unscaledDelta = 0;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
