// Stand-in for DOTween (not available here): the list of playing top-level tweens, advanced once a
// frame by Time.deltaTime from a hidden "[DOTween]" object (kept across scene loads, re-created when
// it was destroyed, e.g. by a host reset, in which case the old tweens are dropped with it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        static TweenManager()
        {
            // A host reset destroys the updater with everything else: its tweens go with it.
            EngineHooks.SceneUnloaded += () => { if (component == null) Purge(); };
        }

        internal static void Add(Tween t)
        {
            EnsureComponent();
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        /// <summary>Active top-level tweens, as a copy (callbacks may add or kill tweens meanwhile).</summary>
        internal static Tween[] Snapshot()
        {
            return tweens.ToArray();
        }

        static void EnsureComponent()
        {
            if (component != null) return;
            if (!ReferenceEquals(component, null)) Purge();   // its object was destroyed: drop the stale tweens
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            component = go.AddComponent<DOTweenComponent>();
        }

        internal static void OnComponentDestroyed(DOTweenComponent c)
        {
            if (ReferenceEquals(c, component)) Purge();
        }

        /// <summary>Drops every tween without callbacks.</summary>
        internal static void Purge()
        {
            foreach (Tween t in tweens) { t.active = false; t.isPlaying = false; t.OnKilled(); }
            tweens.Clear();
        }

        internal static void DestroyComponent()
        {
            if (component != null) UnityEngine.Object.Destroy(component.gameObject);
        }

        /// <summary>One frame: tweens made during this frame start on the next one.</summary>
        internal static void Update(float dt)
        {
            int frame = Time.frameCount;
            foreach (Tween t in Snapshot())
            {
                if (!t.active || t.createdFrame == frame) continue;
                if (t.HasDestroyedTarget())
                {
                    Debug.LogWarning("DOTween: a tween's target was destroyed; the tween is killed (id: " + t.id + ")");
                    t.KillNow();
                    continue;
                }
                if (!t.isPlaying || t.isComplete) continue;
                SafeRun(t, () => t.Update(dt));
                if (t.active && t.isComplete && t.autoKill) t.KillNow();
            }
        }

        /// <summary>Runs a step of a tween; a failing getter or setter kills the tween with a warning,
        /// as DOTween's safe mode does (exceptions in callbacks are logged where they are fired).</summary>
        internal static void SafeRun(Tween t, Action step)
        {
            try { step(); }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween failed and is killed (id: " + t.id + "): " + e.Message);
                t.KillNow();
            }
        }
    }
}
