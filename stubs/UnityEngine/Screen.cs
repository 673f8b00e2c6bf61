// Stand-in for Unity's UnityEngine.Screen (engine not available here): a portrait 720x1280 device screen.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int w = 720, h = 1280;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Reset() { w = 720; h = 1280; sleepTimeout = SleepTimeout.SystemSetting; }
    }
}
