// Stand-in for the Unity player (engine not available here): what the device and the player would do, for the
// example program and the tests — register scenes, run frames, feed input, read what the game logged or asked for.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<string> openedUrls = new List<string>();
        static readonly List<string> log = new List<string>();

        /// <summary>An element is a Type (a root object carrying that component) or a Type[] (one root object
        /// carrying several components, named after the first, as a scene object with several scripts); placeholders
        /// fill their serialized fields when the scene is built. Build index = registration order (re-registering replaces the list).</summary>
        public static void RegisterScene(string sceneName, params object[] roots)
        {
            List<Type[]> list = new List<Type[]>();
            foreach (object o in roots ?? new object[0])
            {
                if (o is Type t) list.Add(new[] { t });
                else if (o is Type[] ts) list.Add(ts);
                else throw new ArgumentException("a root is a Type or a Type[]: " + o);
            }
            Engine.Register(sceneName, list.ToArray());
        }

        /// <summary>Destroys every object (incl. DontDestroyOnLoad ones) without messages, clears time, input, logs and the
        /// loaded scenes (registrations are kept), and re-reads the data folder setting (GAME_DATA_DIR).</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Random.InitState(0);
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Placeholders.Reset();
            openedUrls.Clear();
            log.Clear();
            QuitRequested = false;
            EngineHooks.RaiseSceneUnloaded();
        }

        /// <summary>= SceneManager.LoadScene: immediate between frames, at the end of the frame inside one.</summary>
        public static void LoadScene(string sceneName) { SceneManager.LoadScene(sceneName); }

        public static void Step() { Engine.Step(); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

        public static void RunSeconds(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Time.Step - 1e-4);
            RunFrames(n);
        }

        public static void SetMousePosition(Vector3 screenPos) { Input.SetMousePosition(screenPos); }

        /// <summary>The new state shows from the next frame (GetMouseButtonDown/Up true for that frame).</summary>
        public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }

        /// <summary>Key goes down on the next frame and up on the frame after.</summary>
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        /// <summary>Sends OnApplicationPause(paused) to every active MonoBehaviour.</summary>
        public static void SetApplicationPause(bool paused) { Engine.ApplicationPause(paused); }

        public static IReadOnlyList<string> OpenedUrls { get { return openedUrls; } }

        public static bool QuitRequested { get; internal set; }

        /// <summary>All Debug output and logged exceptions (warnings/errors prefixed "[Warning] "/"[Error] ", exceptions "[Exception] ").</summary>
        public static IReadOnlyList<string> Log { get { return log; } }

        /// <summary>Live objects of loaded scenes, incl. DontDestroyOnLoad ones and inactive ones (not prefab templates).</summary>
        public static IEnumerable<GameObject> AllObjects { get { return Engine.SceneObjects(); } }

        public static string ActiveSceneName { get { return Engine.activeScene.name; } }

        internal static void AddLog(string line) { log.Add(line); }

        internal static void LogException(Exception e) { log.Add("[Exception] " + e); }
    }
}
