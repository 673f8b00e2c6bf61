// Stand-in for Unity's UnityEngine (engine not available here): the 2D trigger step. Each frame after Update it moves
// the Rigidbody2Ds by their velocity, then sends OnTriggerEnter2D/OnTriggerExit2D for colliders that begin/stop touching.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Physics2DTriggers
    {
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        static int nextId = 1;

        static void Hook()
        {
            // Re-subscribing is idempotent and survives a host that clears its hooks.
            EngineHooks.AfterUpdate -= Step;
            EngineHooks.AfterUpdate += Step;
        }

        internal static void Register(Collider2D c)
        {
            if (colliders.Contains(c)) return;
            c.id = nextId++;
            c.prevValid = false;
            colliders.Add(c);
            Hook();
        }
        internal static void Unregister(Collider2D c) { colliders.Remove(c); }
        internal static void Register(Rigidbody2D b) { if (!bodies.Contains(b)) bodies.Add(b); Hook(); }
        internal static void Unregister(Rigidbody2D b) { bodies.Remove(b); }

        struct Contact { public Collider2D a, b; public float t; public long key; }

        static void Step(float dt)
        {
            bodies.RemoveAll(b => b == null);
            colliders.RemoveAll(c => c == null);
            foreach (Rigidbody2D b in bodies.ToArray())
                if (b != null && b.gameObject.activeInHierarchy) b.Move(dt);

            // Live colliders with their box now and their box centre at the previous step.
            var live = new List<Collider2D>();
            var boxes = new List<Bounds>();
            var bodyOf = new List<Rigidbody2D>();
            foreach (Collider2D c in colliders)
            {
                if (!c.isActiveAndEnabled) { c.prevValid = false; continue; }
                live.Add(c);
                Bounds bb = c.bounds;
                boxes.Add(bb);
                bodyOf.Add(c.attachedRigidbody);
                if (!c.prevValid) { c.prevCenter = bb.center; c.prevValid = true; }
            }

            var now = new HashSet<long>();
            var entered = new List<Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if ((bodyOf[i] == null && bodyOf[j] == null) || (bodyOf[i] != null && ReferenceEquals(bodyOf[i], bodyOf[j]))) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    // Segment of a's centre relative to b over the frame, against the summed half sizes.
                    Vector2 s0 = (Vector2)(a.prevCenter - b.prevCenter);
                    Vector2 s1 = (Vector2)(boxes[i].center - boxes[j].center);
                    Vector2 h = (Vector2)(boxes[i].extents + boxes[j].extents);
                    float t = SweepEnter(s0, s1, h);
                    if (t < 0f) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now.Add(key);
                    if (!touching.ContainsKey(key)) entered.Add(new Contact { a = a, b = b, t = t, key = key });
                }
            }

            for (int i = 0; i < live.Count; i++) live[i].prevCenter = boxes[i].center;

            // Pairs no longer touching: exit (only when both are still live; a pair with a
            // disabled or destroyed member is dropped silently, as in Unity 2017).
            var exited = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (var kv in new List<KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>>>(touching))
            {
                if (now.Contains(kv.Key)) continue;
                touching.Remove(kv.Key);
                Collider2D a = kv.Value.Key, b = kv.Value.Value;
                if (a != null && b != null && a.isActiveAndEnabled && b.isActiveAndEnabled) exited.Add(kv.Value);
            }

            // Earliest contact along the frame's move first.
            entered.Sort((x, y) => x.t != y.t ? x.t.CompareTo(y.t) : x.key.CompareTo(y.key));
            foreach (Contact c in entered)
            {
                touching[c.key] = new KeyValuePair<Collider2D, Collider2D>(c.a, c.b);
                Send(c.a, c.b, "OnTriggerEnter2D");
                Send(c.b, c.a, "OnTriggerEnter2D");
            }
            foreach (var p in exited)
            {
                Send(p.Key, p.Value, "OnTriggerExit2D");
                Send(p.Value, p.Key, "OnTriggerExit2D");
            }
        }

        static void Send(Collider2D to, Collider2D other, string message)
        {
            // A handler may have disabled or destroyed either side meanwhile.
            if (to == null || other == null || !to.isActiveAndEnabled || !other.isActiveAndEnabled) return;
            to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        // Parameter in [0,1] where the segment s0->s1 first touches the box |x|<=h.x, |y|<=h.y, or -1.
        static float SweepEnter(Vector2 s0, Vector2 s1, Vector2 h)
        {
            float tMin = 0f, tMax = 1f;
            Vector2 d = s1 - s0;
            for (int k = 0; k < 2; k++)
            {
                float o = k == 0 ? s0.x : s0.y, dir = k == 0 ? d.x : d.y, e = k == 0 ? h.x : h.y;
                if (Math.Abs(dir) < 1e-12f)
                {
                    if (o < -e || o > e) return -1f;
                    continue;
                }
                float t1 = (-e - o) / dir, t2 = (e - o) / dir;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }
    }
}
