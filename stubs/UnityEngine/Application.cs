// Stand-in for Unity's UnityEngine.Application (engine not available here): data folder from GAME_DATA_DIR, OpenURL/Quit recorded.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataDir;

        internal static string DataDir
        {
            get
            {
                if (dataDir == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    dataDir = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "savedata") : env);
                }
                Directory.CreateDirectory(dataDir);
                return dataDir;
            }
        }

        internal static void Reset() { dataDir = null; targetFrameRate = -1; }

        public static string persistentDataPath { get { return DataDir; } }
        /// <summary>
        /// This stub always gives English, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This stub only records the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Host.openedUrls.Add(url); }

        public static void Quit() { Host.QuitRequested = true; }
    }
}
