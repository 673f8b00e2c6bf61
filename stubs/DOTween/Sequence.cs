// Stand-in for DOTween (not available here): a timeline of nested tweens, intervals and callbacks.
// Nested tweens leave the manager and are driven by the sequence: each starts (takes its start
// values) when the timeline first reaches it; callbacks fire when the timeline passes their place.
// The sequence's own ease warps its timeline; its loops restart the timeline (nested tweens rewound).
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float start;
            public float length;
            public Tween tween;              // null for a callback
            public TweenCallback callback;
        }

        List<Item> items = new List<Item>();
        float duration;
        float lastStart;                     // place of the last thing added (for Join)

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float Duration { get { return duration; } }

        internal void AddTween(float at, Tween t)
        {
            if (t == null || started || !t.active || t.parent != null || t == this) return;
            TweenManager.Remove(t);
            t.parent = this;
            t.isPlaying = true;
            if (t.loops < 0) t.loops = 1;    // an endless tween cannot sit inside a sequence
            if (at < 0f) at = 0f;
            Item item = new Item { start = at, length = t.delay + t.FullDuration, tween = t };
            items.Add(item);
            lastStart = at;
            if (at + item.length > duration) duration = at + item.length;
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            if (started) return;
            items.Add(new Item { start = at, callback = callback });
            lastStart = at;
            if (at > duration) duration = at;
        }

        internal void AddInterval(float interval)
        {
            if (started) return;
            lastStart = duration;
            if (interval > 0f) duration += interval;
        }

        internal float LastStart { get { return lastStart; } }

        internal override void Startup()
        {
            items = items.OrderBy(i => i.start).ToList();   // stable: same place keeps the order added
        }

        internal override void Advance(int loop, float from, float to, bool fresh)
        {
            float ef = Warp(from), et = Warp(to);
            for (int i = 0; i < items.Count && active; i++)
            {
                Item item = items[i];
                if (item.tween == null)
                {
                    if ((fresh ? item.start >= ef : item.start > ef) && item.start <= et) Fire(item.callback);
                }
                else
                {
                    float end = item.start + item.length;
                    if ((fresh ? end >= ef : end > ef) && item.start <= et) item.tween.GotoNested(et - item.start);
                }
            }
        }

        // The sequence's ease maps its own time to timeline time.
        float Warp(float t)
        {
            if (duration <= 0f || t <= 0f) return 0f;
            if (t >= duration) return duration;
            return duration * EaseCurves.Evaluate(ease, t / duration);
        }

        internal override void RewindLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween != null) items[i].tween.RewindNested();
        }

        internal override bool HasDestroyedTarget()
        {
            if (base.HasDestroyedTarget()) return true;
            foreach (Item item in items)
                if (item.tween != null && item.tween.HasDestroyedTarget()) return true;
            return false;
        }

        internal override void OnKilled()
        {
            foreach (Item item in items)
                if (item.tween != null) { item.tween.active = false; item.tween.isPlaying = false; }
        }
    }
}
