// Stand-in for Unity's UnityEngine.Debug (engine not available here): messages go to Host.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.AddLog(Str(message)); }
        public static void LogWarning(object message) { Host.AddLog("[Warning] " + Str(message)); }
        public static void LogError(object message) { Host.AddLog("[Error] " + Str(message)); }
        public static void LogException(Exception exception) { Host.LogException(exception); }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
