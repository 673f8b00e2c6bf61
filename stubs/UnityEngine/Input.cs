// Stand-in for Unity's UnityEngine.Input (engine not available here): mouse and keys as fed by UnityEngine.Host;
// a change made between frames shows in the next frame (…Down/…Up true for that one frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] wanted = new bool[3], now = new bool[3], before = new bool[3];
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(),
            held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        internal static void Reset()
        {
            mouse = Vector3.zero;
            for (int i = 0; i < 3; i++) wanted[i] = now[i] = before[i] = false;
            queued.Clear(); down.Clear(); held.Clear(); up.Clear();
        }

        internal static void SetMousePosition(Vector3 p) { mouse = p; }
        internal static void SetMouseButton(int button, bool isDown) { if (button >= 0 && button < 3) wanted[button] = isDown; }
        internal static void PressKey(KeyCode key) { queued.Add(key); }

        /// <summary>Called at the start of each frame.</summary>
        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { before[i] = now[i]; now[i] = wanted[i]; }
            up.Clear();
            up.UnionWith(held);     // keys pressed last frame are released this frame
            held.Clear();
            down.Clear();
            down.UnionWith(queued);
            held.UnionWith(queued);
            queued.Clear();
            up.ExceptWith(held);
        }

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && now[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && now[button] && !before[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && !now[button] && before[button]; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }
}
