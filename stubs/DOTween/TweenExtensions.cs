// Stand-in for DOTween (not available here): control of one tween (Play, Pause, Kill, IsPlaying) and
// WaitForCompletion, a yield instruction that holds a coroutine while the tween is alive and not complete.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isPlaying = false;
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying && !t.isComplete;
        }

        /// <summary>Kills the tween (a tween inside a sequence is left to its sequence); with 'complete' it
        /// first jumps to its end, firing OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete) TweenManager.SafeRun(t, t.CompleteNow);
            t.KillNow();
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }

        sealed class WaitForTween : YieldInstruction
        {
            readonly Tween tween;

            internal WaitForTween(Tween tween) { this.tween = tween; }

            protected internal override bool KeepWaiting
            {
                get { return tween != null && tween.active && !tween.isComplete; }
            }
        }
    }
}
