// Stand-in for the Unity engine's Input and Screen (UnityEngine): the tilt that the player and tests set, no keyboard or gamepad, a fixed screen.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 acceleration { get; set; }

        // No keyboard or gamepad is there: no axis moves and no button is held.
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }

        internal static void Reset()
        {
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
