// Stand-in for DOTween (not available here): the base of tweeners and sequences. It keeps the settings
// (id, target, delay, loops, ease, auto-kill, callbacks) and the clock: delay, then loops of Duration,
// OnStart once when first played, OnComplete once after the last loop, OnKill when killed.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal bool autoKill = true;
        internal int loops = 1;                  // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal float delay;
        internal TweenCallback onStart, onComplete, onKill;

        internal Sequence parent;                // set when nested: the sequence drives this tween
        internal bool active = true;             // false once killed
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool started;                   // OnStart fired and start values taken
        internal int createdFrame;

        // Frame times are summed in float: within this much of a mark counts as reaching it.
        const float Epsilon = 1e-4f;

        bool freshLoop = true;                   // the current loop has not been applied yet
        float elapsedDelay;
        float position;                          // time played over all loops, delay excluded

        /// <summary>Length of one loop.</summary>
        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get { return Duration <= 0f ? 0f : (loops < 0 ? float.PositiveInfinity : Duration * loops); }
        }

        /// <summary>Called once, on the first update after any delay: takes the start values.</summary>
        internal abstract void Startup();

        /// <summary>Applies the state at 'to' (0..Duration) of loop 'loop', coming from 'from' in the same loop;
        /// 'fresh' means the loop has just begun (so things placed at its very start are due too).</summary>
        internal abstract void Advance(int loop, float from, float to, bool fresh);

        /// <summary>Puts the tween back at the start of a loop (a restarting loop or a restarting parent).</summary>
        internal abstract void RewindLoop();

        internal virtual bool HasDestroyedTarget()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        internal virtual void OnKilled() { }

        /// <summary>Top-level update by the manager.</summary>
        internal void Update(float dt)
        {
            if (!active || !isPlaying || isComplete) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Epsilon) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            GotoPosition(position + dt);
        }

        /// <summary>Driven by the parent sequence: 't' is the time since this tween's place in the sequence.</summary>
        internal void GotoNested(float t)
        {
            t -= delay;
            if (t < 0f) return;
            GotoPosition(t);
        }

        /// <summary>Parent sequence restarts a loop: back to the start values, ready to play again.</summary>
        internal void RewindNested()
        {
            if (!started) return;
            RewindLoop();
            position = 0f;
            isComplete = false;
            freshLoop = true;
        }

        /// <summary>Jumps to the end of the last loop (firing what lies between); infinite loops cannot complete.</summary>
        internal void CompleteNow()
        {
            if (!active || isComplete || loops < 0) return;
            elapsedDelay = delay;
            GotoPosition(FullDuration);
        }

        internal void KillNow()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            OnKilled();
            Fire(onKill);
        }

        internal void GotoPosition(float to)
        {
            if (!started)
            {
                started = true;
                // OnStart runs before the start values are taken, so it may set them (StageButton does).
                Fire(onStart);
                if (!active) return;
                Startup();
            }
            float full = FullDuration;
            if (to > full - Epsilon) to = full;
            float dur = Duration;
            if (dur <= 0f)
            {
                Advance(0, 0f, 0f, freshLoop);
                freshLoop = false;
            }
            else
            {
                int fromLoop = LoopOf(position, dur, out float fromPos);
                int toLoop = LoopOf(to, dur, out float toPos);
                if (to >= full) { toLoop = loops - 1; toPos = dur; }
                if (toLoop == fromLoop)
                {
                    Advance(fromLoop, fromPos, toPos, freshLoop);
                }
                else
                {
                    Advance(fromLoop, fromPos, dur, freshLoop);
                    for (int l = fromLoop + 1; l <= toLoop && active; l++)
                    {
                        RewindLoop();
                        Advance(l, 0f, l == toLoop ? toPos : dur, true);
                    }
                }
                freshLoop = false;
            }
            position = to;
            if (to >= full && active && !isComplete)
            {
                isComplete = true;
                isPlaying = false;
                Fire(onComplete);
            }
        }

        // Loop index and time within it; an exact loop end belongs to the loop it ends.
        static int LoopOf(float total, float dur, out float pos)
        {
            if (total <= 0f) { pos = 0f; return 0; }
            int loop = (int)Math.Ceiling((double)total / dur) - 1;
            if (loop < 0) loop = 0;
            pos = total - loop * dur;
            if (pos > dur) pos = dur;
            return loop;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
