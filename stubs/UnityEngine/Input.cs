// Stand-in for the Unity engine's Input and Screen (UnityEngine): input values that the player and tests set, a fixed screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
        private static readonly Dictionary<string, int> downFrames = new Dictionary<string, int>();

        public static Vector3 acceleration { get; set; }
        public static int touchCount { get { return 0; } }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        // A press counts as "down" during the frame that runs next (or the current one, when set inside a frame).
        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed && !GetButton(buttonName)) downFrames[buttonName] = Engine.inFrame ? Time.frameCount : Time.frameCount + 1;
            buttons[buttonName] = pressed;
        }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.TryGetValue(buttonName, out bool v) && v; }

        public static bool GetButtonDown(string buttonName)
        {
            return GetButton(buttonName) && downFrames.TryGetValue(buttonName, out int frame) && frame == Time.frameCount;
        }

        public static bool GetKeyDown(string name) { return GetButtonDown(name); }

        internal static void Reset()
        {
            axes.Clear();
            buttons.Clear();
            downFrames.Clear();
            acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
