// Stand-in for the Unity engine's Time (UnityEngine): clocks advanced by the frame loop, 1/30 s a frame scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 30f;
        internal static double timeValue, unscaledTimeValue;
        internal static float deltaValue, unscaledDeltaValue;

        public static float time { get { return (float)timeValue; } }
        public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : deltaValue; } }
        public static float unscaledTime { get { return (float)unscaledTimeValue; } }
        public static float unscaledDeltaTime { get { return unscaledDeltaValue; } }
        /// <summary>
        /// Real time here is just the simulated unscaled clock, so it does not move within a frame.
        /// Unity reads the actual clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTimeValue; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeValue = unscaledTimeValue = 0;
            deltaValue = unscaledDeltaValue = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaValue = FrameSeconds;
            deltaValue = FrameSeconds * timeScale;
            unscaledTimeValue += unscaledDeltaValue;
            timeValue += deltaValue;
        }
    }
}
