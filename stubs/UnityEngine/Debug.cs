// Stand-in for Unity's UnityEngine.Debug (engine not available here): messages go to Host.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.AddLog(Str(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Host.AddLog("[Warning] " + Str(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Host.AddLog("[Error] " + Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Host.LogException(exception); }
        public static void LogException(Exception exception, Object context) { Host.LogException(exception); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
