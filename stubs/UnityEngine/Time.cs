// Stand-in for Unity's UnityEngine.Time (engine not available here): a fixed 1/60 s frame step, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static double now;          // scaled time since the start
        internal static int frames;
        static float scale = 1f;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return Step * scale; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static int frameCount { get { return frames; } }

        internal static void Reset() { now = 0; frames = 0; scale = 1f; }

        internal static void Advance()
        {
            frames++;
            now += Step * scale;
        }
    }
}
