// Stand-in for UnityEngine.Screen and UnityEngine.SleepTimeout (engine not rebuilt): the screen size and dpi the host sets
// (Screen.Set), and the sleep timeout the game asks for.
namespace UnityEngine
{
    public static class Screen
    {
        private const int DefaultWidth = 1280;
        private const int DefaultHeight = 720;
        private const float DefaultDpi = 160f;

        private static int screenWidth = DefaultWidth;
        private static int screenHeight = DefaultHeight;
        private static float screenDpi = DefaultDpi;
        private static int sleep = SleepTimeout.SystemSetting;

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static float dpi
        {
            get { return screenDpi; }
        }

        public static int sleepTimeout
        {
            get { return sleep; }
            set { sleep = value; }
        }

        // Host API: the screen of the simulated device, in pixels and dots per inch (0 when unknown, as on some devices).
        public static void Set(int width, int height, float dpi)
        {
            screenWidth = width;
            screenHeight = height;
            screenDpi = dpi;
        }

        internal static void ResetState()
        {
            screenWidth = DefaultWidth;
            screenHeight = DefaultHeight;
            screenDpi = DefaultDpi;
            sleep = SleepTimeout.SystemSetting;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
