// Stand-in for DOTween (not available here): the transform and camera shortcuts the game calls.
// Each tween targets its transform (or camera) and takes its start value when it starts playing.
// Shake and punch are deterministic oscillations that end back on the start value.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut hands FuncTweener.Play, or a PathTweener or Sequence, a start-up read and a
    /// setter. Each update then sets the start value plus the change times the completed loops plus
    /// the eased fraction.
    /// </summary>
    public static class ShortcutExtensions
    {
        // ---- move / scale ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position.y,
                y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition.x,
                x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition.y,
                y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale.x,
                x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, false);
        }

        // ---- rotation ----

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        // ---- punch / shake / jump ----

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.zero;
            float el = Math.Max(0f, Math.Min(1f, elasticity));
            int n = Math.Max(1, vibrato);
            return FuncTweener.Play(duration, target, () => start = target.localScale, (e, k) =>
            {
                // n half-waves under a linearly shrinking envelope; the backward swings scaled by elasticity.
                float s = (float)Math.Sin(Math.PI * n * e);
                if (s < 0f) s *= el;
                target.localScale = start + punch * (s * (1f - e));
            });
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3[] pts = ShakePoints(duration, strength, vibrato, randomness, fadeOut, false);
            Vector3 start = Vector3.zero;
            return FuncTweener.Play(duration, target, () => start = target.localScale,
                (e, k) => target.localScale = start + OnPolyline(pts, e));
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3[] pts = ShakePoints(duration, strength, vibrato, randomness, fadeOut, true);
            Transform tr = target.transform;
            Vector3 start = Vector3.zero;
            return FuncTweener.Play(duration, target, () => start = tr.localPosition,
                (e, k) => tr.localPosition = start + OnPolyline(pts, e));
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            Vector3 start = Vector3.zero;
            // One linear move carrying 'jumps' parabolic hops of height jumpPower, inside a sequence.
            FuncTweener move = new FuncTweener(duration, target, () => start = target.localPosition, (e, k) =>
            {
                float hop = e * jumps;
                hop -= (float)Math.Floor(hop);
                Vector3 p = start + (endValue - start) * e;
                p.y += jumpPower * 4f * hop * (1f - hop);
                target.localPosition = snapping ? Snap(p) : p;
            });
            move.ease = Ease.Linear;
            Sequence s = DOTween.Sequence();
            s.target = target;
            s.AddTween(0f, move);
            return s;
        }

        // ---- paths ----

        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathMode, resolution aside, and gizmoColor are ignored here: DOTween uses pathMode
            // to choose the SetLookAt orientation and gizmoColor for the editor gizmo, while this
            // stub always orients top-down as PathTweener does and draws nothing.
            PathTweener t = new PathTweener(target, new Path(pathType, path, resolution), duration, false);
            TweenManager.Add(t);
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // As in DOPath, pathMode and gizmoColor have no effect in this stub.
            PathTweener t = new PathTweener(target, new Path(pathType, path, resolution), duration, true);
            TweenManager.Add(t);
            return t;
        }

        // ---- camera / kill ----

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Axis(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration, false);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // ---- helpers ----

        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping)
        {
            Vector3 start = Vector3.zero;
            return FuncTweener.Play(duration, target, () => start = get(), (e, k) =>
            {
                Vector3 v = start + (end - start) * (k + e);
                set(snapping ? Snap(v) : v);
            });
        }

        static Tweener Axis(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping)
        {
            float start = 0f;
            return FuncTweener.Play(duration, target, () => start = get(), (e, k) =>
            {
                float v = start + (end - start) * (k + e);
                set(snapping ? (float)Math.Round(v) : v);
            });
        }

        static Tweener Rotate(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, RotateMode mode)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            return FuncTweener.Play(duration, target, () =>
            {
                start = get();
                change = end - start;
                if (mode == RotateMode.Fast)
                    change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
            }, (e, k) => set(start + change * (k + e)));
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }

        static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        // Shake offsets: zero, then about vibrato-per-second points turning by (180 - randomness/2)
        // degrees each (shrinking to nothing with fadeOut), then zero again.
        static Vector3[] ShakePoints(float duration, float strength, int vibrato, float randomness, bool fadeOut, bool flat)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            Vector3[] pts = new Vector3[n + 1];
            double step = (180.0 - randomness * 0.5) * Math.PI / 180.0, angle = 0.0;
            for (int i = 1; i < n; i++)
            {
                float amp = fadeOut ? strength * (n - i) / n : strength;
                pts[i] = new Vector3(amp * (float)Math.Cos(angle), amp * (float)Math.Sin(angle),
                    flat ? 0f : amp * (float)Math.Cos(angle + 1.0));
                angle += step;
            }
            return pts;
        }

        static Vector3 OnPolyline(Vector3[] pts, float e)
        {
            int n = pts.Length - 1;
            float t = Math.Max(0f, Math.Min(1f, e)) * n;
            int i = Math.Min((int)t, n - 1);
            return pts[i] + (pts[i + 1] - pts[i]) * (t - i);
        }
    }
}
