// Stand-in for Unity's UnityEngine (engine not available here): Animator playing blank clips described by
// Resources/AnimationClips.csv (script,state,length,events): only a state's length and its animation events.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class Clip
        {
            public string script, state;
            public float length;
            public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        }

        static List<Clip> clipTable;
        static readonly List<Animator> animators = new List<Animator>();

        public float speed = 1f;

        // Stand-in extras, for tests and the example: the state last started, and how far into it.
        public string currentState { get; private set; }
        public float stateTime { get; private set; }

        Clip clip;
        float lastTime;
        bool wasOff;
        int starts;    // counts StartState calls, so an event handler's Play is noticed   // switched off since the state started: Unity rebinds, so Play starts over
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        protected internal override void OnAttached()
        {
            base.OnAttached();
            if (!animators.Contains(this)) animators.Add(this);
            EngineHooks.AfterUpdate -= Tick;
            EngineHooks.AfterUpdate += Tick;
        }
        protected internal override void OnDetached() { animators.Remove(this); base.OnDetached(); }

        public bool isPlaying { get { return clip != null && stateTime < clip.length; } }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        // Without a normalized time, a state that is still running keeps running (as in Unity).
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime) && stateName == currentState && isPlaying && !wasOff) return;
            StartState(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        // A trigger names the state it leads to in the clip table.
        public void SetTrigger(string name) { StartState(name, 0f); }

        public void SetInteger(string name, int value) { ints[name] = value; }

        void StartState(string state, float normalizedTime)
        {
            currentState = state;
            wasOff = false;
            starts++;
            clip = FindClip(state);
            stateTime = clip != null ? normalizedTime * clip.length : 0f;
            lastTime = stateTime > 0f ? stateTime : -1f;   // events at time 0 fire on the first step
        }

        Clip FindClip(string state)
        {
            List<Clip> table = Table();
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
                {
                    for (Type ty = mb.GetType(); ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
                        foreach (Clip c in table)
                            if (c.state == state && c.script == ty.Name) return c;
                }
            }
            return null;
        }

        static void Tick(float dt)
        {
            animators.RemoveAll(a => a == null);
            foreach (Animator a in animators.ToArray())
            {
                if (a == null) continue;
                if (a.isActiveAndEnabled) a.Advance(dt); else a.wasOff = true;
            }
        }

        void Advance(float dt)
        {
            if (clip == null || lastTime >= clip.length) return;
            Clip c = clip;
            int run = starts;
            float from = lastTime;
            stateTime = Math.Min(stateTime + dt * speed, c.length);
            lastTime = stateTime;
            foreach (var ev in c.events)
            {
                if (ev.Key > from && ev.Key <= stateTime)
                {
                    gameObject.SendMessage(ev.Value, null, SendMessageOptions.DontRequireReceiver);
                    // An event handler may start another state or switch the object off.
                    if (starts != run || this == null || !isActiveAndEnabled) return;
                }
            }
        }

        static List<Clip> Table()
        {
            if (clipTable != null) return clipTable;
            var table = new List<Clip>();
            TextAsset asset = Resources.Load<TextAsset>("AnimationClips");
            if (asset == null) return table;
            string[] lines = asset.text.Replace("\r", "").Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(',');
                if (f.Length < 3 || f[0].Trim() == "") continue;
                var c = new Clip { script = f[0].Trim(), state = f[1].Trim(), length = float.Parse(f[2], CultureInfo.InvariantCulture) };
                if (f.Length > 3)
                {
                    foreach (string e in f[3].Split(';'))
                    {
                        int eq = e.IndexOf('=');
                        if (eq <= 0) continue;
                        c.events.Add(new KeyValuePair<float, string>(float.Parse(e.Substring(0, eq), CultureInfo.InvariantCulture), e.Substring(eq + 1).Trim()));
                    }
                    c.events.Sort((x, y) => x.Key.CompareTo(y.Key));
                }
                table.Add(c);
            }
            clipTable = table;
            return table;
        }
    }
}
