// Stand-in for UnityEngine's device side: Screen (a 1080x1920 phone), Input (a key the host presses reads as down for the next frame; no pointer), KeyCode, SystemInfo, ScreenCapture (logs), Gizmos (no-op).
namespace UnityEngine
{
    public static class Screen
    {
        private static int w = 1080;
        private static int h = 1920;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() { w = 1080; h = 1920; fullScreen = true; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        internal static KeyCode pressed;
        internal static int pressedFrame = -1;

        // Down during the frame after StubHost.PressKey only.
        public static bool GetKeyDown(KeyCode key) { return key == pressed && Time.frames == pressedFrame; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StubDevice"; } }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot: " + filename); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
