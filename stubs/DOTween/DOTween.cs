// Stand-in for DOTween (not available here): the static entry points the game calls — To for float,
// Color, Vector2 and int, Sequence(), Kill by id or target, PauseAll/PlayAll and Clear.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return FuncTweener.Play(duration, null, () => start = getter(),
                (e, k) => setter(start + (endValue - start) * (k + e)));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return FuncTweener.Play(duration, null, () => start = getter(),
                (e, k) => setter((int)Math.Round(start + (endValue - start) * (double)(k + e))));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            Vector2 start = default(Vector2);
            return FuncTweener.Play(duration, null, () => start = getter(), (e, k) =>
            {
                float f = k + e;
                setter(new Vector2(start.x + (endValue.x - start.x) * f, start.y + (endValue.y - start.y) * f));
            });
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = default(Color);
            return FuncTweener.Play(duration, null, () => start = getter(), (e, k) =>
            {
                float f = k + e;
                setter(new Color(start.r + (endValue.r - start.r) * f, start.g + (endValue.g - start.g) * f,
                    start.b + (endValue.b - start.b) * f, start.a + (endValue.a - start.a) * f));
            });
        }

        public static DG.Tweening.Sequence Sequence()
        {
            DG.Tweening.Sequence s = new DG.Tweening.Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>Kills every playing top-level tween whose id or target is 'targetOrId'; with 'complete'
        /// each first jumps to its end (firing OnComplete). Returns how many were killed.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (Tween t in TweenManager.Snapshot())
            {
                if (!t.active || !(Matches(t.id, targetOrId) || Matches(t.target, targetOrId))) continue;
                if (complete) TweenManager.SafeRun(t, t.CompleteNow);
                t.KillNow();
                n++;
            }
            return n;
        }

        static bool Matches(object a, object b)
        {
            return a != null && (ReferenceEquals(a, b) || a.Equals(b));
        }

        public static int PauseAll()
        {
            int n = 0;
            foreach (Tween t in TweenManager.Snapshot())
                if (t.active && t.isPlaying) { t.isPlaying = false; n++; }
            return n;
        }

        public static int PlayAll()
        {
            int n = 0;
            foreach (Tween t in TweenManager.Snapshot())
                if (t.active && !t.isPlaying && !t.isComplete) { t.isPlaying = true; n++; }
            return n;
        }

        /// <summary>Drops every tween at once (no callbacks); with 'destroy' also removes the hidden updater.</summary>
        public static void Clear(bool destroy = false)
        {
            TweenManager.Purge();
            if (destroy) TweenManager.DestroyComponent();
        }
    }
}
