// Stand-in for the Facebook SDK (Facebook.Unity; not available here): FB.Init and FB.LogAppEvent keep what they are
// given (no network); tests read FB.LoggedEvents.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public sealed class FB
    {
        private static readonly List<(string name, float? valueToSum, Dictionary<string, object> parameters)> loggedEvents =
            new List<(string name, float? valueToSum, Dictionary<string, object> parameters)>();

        private FB() { }

        public static bool IsInitialized { get; private set; }

        /// <summary>Every app event logged so far, in order (the parameters copied as given).</summary>
        public static IReadOnlyList<(string name, float? valueToSum, Dictionary<string, object> parameters)> LoggedEvents
        {
            get { return loggedEvents; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            loggedEvents.Add((logEvent, valueToSum, parameters != null ? new Dictionary<string, object>(parameters) : null));
        }

        /// <summary>Test hook: forgets the events and the initialization.</summary>
        public static void ResetForTest()
        {
            loggedEvents.Clear();
            IsInitialized = false;
        }
    }
}
