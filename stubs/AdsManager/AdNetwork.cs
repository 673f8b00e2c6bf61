// Stand-in for the ad network SDK (none available here): rewarded/interstitial zones and a banner. A load becomes
// ready after LoadSeconds of engine time and a shown video reports its end after ShowSeconds; the banner shows
// nothing. Tests steer it through the public static settings and read Shown; the example switches Fill
// (typed "ads off" / "ads on").
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetworkStandIn
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed,
    }

    public static class AdNetwork
    {
        /// <summary>Engine seconds from Load to its answer.</summary>
        public static float LoadSeconds = 0.5f;
        /// <summary>Engine seconds a shown video runs.</summary>
        public static float ShowSeconds = 1f;
        /// <summary>False: the network has no ad ready (those loaded before wait) and every load answers "no fill".</summary>
        public static bool Fill = true;
        /// <summary>How a viewer ends a shown video.</summary>
        public static ShowResult WatchResult = ShowResult.Finished;

        private static readonly HashSet<string> ready = new HashSet<string>();
        private static readonly Dictionary<string, List<Action<bool>>> loading = new Dictionary<string, List<Action<bool>>>();
        private static readonly List<string> shown = new List<string>();
        private static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();
        private static Ticker ticker;
        private static float clock;

        /// <summary>Zone ids of every video shown so far.</summary>
        public static IReadOnlyList<string> Shown { get { return shown; } }

        /// <summary>Requests an ad for the zone; onLoaded(filled) is called after LoadSeconds (at once on the next frame if already ready).</summary>
        public static void Load(string zoneId, Action<bool> onLoaded)
        {
            Sync();
            if (Fill && ready.Contains(zoneId))
            {
                After(0f, () => onLoaded?.Invoke(true));
                return;
            }
            List<Action<bool>> waiting;
            if (loading.TryGetValue(zoneId, out waiting))
            {
                waiting.Add(onLoaded);
                return;
            }
            loading[zoneId] = new List<Action<bool>> { onLoaded };
            After(LoadSeconds, () =>
            {
                List<Action<bool>> callbacks = loading[zoneId];
                loading.Remove(zoneId);
                bool filled = Fill;
                if (filled)
                    ready.Add(zoneId);
                foreach (Action<bool> cb in callbacks)
                    cb?.Invoke(filled);
            });
        }

        public static bool IsReady(string zoneId)
        {
            Sync();
            return Fill && ready.Contains(zoneId);
        }

        /// <summary>Plays the zone's loaded ad (used up) and calls onEnd after ShowSeconds; without one, onEnd(Failed) on the next frame.</summary>
        public static void Show(string zoneId, Action<ShowResult> onEnd)
        {
            Sync();
            if (!Fill || !ready.Remove(zoneId))
            {
                After(0f, () => onEnd?.Invoke(ShowResult.Failed));
                return;
            }
            shown.Add(zoneId);
            ShowResult result = WatchResult;
            After(ShowSeconds, () => onEnd?.Invoke(result));
        }

        public static void ShowBanner(string zoneId)
        {
        }

        public static void HideBanner()
        {
        }

        /// <summary>Test hook: back to the defaults with nothing loaded, shown or pending.</summary>
        public static void ResetForTest()
        {
            LoadSeconds = 0.5f;
            ShowSeconds = 1f;
            Fill = true;
            WatchResult = ShowResult.Finished;
            Clear();
            shown.Clear();
        }

        private static void Clear()
        {
            ready.Clear();
            loading.Clear();
            pending.Clear();
        }

        // The SDK lives with the app: once its ticker is gone (the host reset), nothing loaded or pending survives.
        private static void Sync()
        {
            if ((object)ticker != null && ticker == null)
            {
                ticker = null;
                Clear();
            }
        }

        private static void After(float seconds, Action action)
        {
            if ((object)ticker == null)
            {
                var go = new GameObject("AdNetwork (stand-in)");
                UnityEngine.Object.DontDestroyOnLoad(go);
                ticker = go.AddComponent<Ticker>();
            }
            pending.Add(new KeyValuePair<float, Action>(clock + Math.Max(seconds, 1e-6f), action));
        }

        private sealed class Ticker : MonoBehaviour
        {
            private void Update()
            {
                clock += Time.unscaledDeltaTime;
                List<KeyValuePair<float, Action>> due = pending.FindAll(x => x.Key <= clock);
                pending.RemoveAll(x => x.Key <= clock);
                foreach (var item in due)
                    item.Value();
            }
        }
    }
}
