// Stand-in for DOTween (not available here): the tweener behind DOTween.To and most shortcuts; the
// caller gives what to read at start-up and how to set the value for an eased fraction.
using System;

namespace DG.Tweening
{
    internal sealed class FuncTweener : Tweener
    {
        readonly Action startup;
        readonly Action<float, int> apply;

        internal FuncTweener(float duration, object target, Action startup, Action<float, int> apply) : base(duration)
        {
            this.target = target;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() { if (startup != null) startup(); }

        internal override void ApplyValue(float eased, int increments) { apply(eased, increments); }

        /// <summary>Creates and registers a playing tweener.</summary>
        internal static Tweener Play(float duration, object target, Action startup, Action<float, int> apply)
        {
            FuncTweener t = new FuncTweener(duration, target, startup, apply);
            TweenManager.Add(t);
            return t;
        }
    }
}
