// Stand-in for Unity's UnityEngine (engine not available here): ParticleSystem with the modules the game sets; it keeps
// the settings and records plays (no particles are simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Stand-in extras: names of the objects whose system was played, in order; and per system the play count.
        public static readonly List<string> PlayLog = new List<string>();
        public int playCount { get; private set; }

        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] Burst[] m_Bursts = new Burst[0];
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_VelocityX, m_VelocityY, m_VelocityZ;

        bool playing;

        public int particleCount { get; private set; }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true;
            playCount++;
            PlayLog.Add(gameObject.name);
            if (m_EmissionEnabled) foreach (Burst b in m_Bursts) particleCount += b.maxCount;
            if (withChildren) foreach (ParticleSystem ps in ChildSystems()) ps.Play(false);
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (ParticleSystem ps in ChildSystems()) ps.Stop(false);
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            particleCount = 0;
            if (withChildren) foreach (ParticleSystem ps in ChildSystems()) ps.Clear(false);
        }

        IEnumerable<ParticleSystem> ChildSystems()
        {
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(ps, this)) yield return ps;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public void SetBursts(Burst[] bursts) { ps.m_Bursts = bursts != null ? (Burst[])bursts.Clone() : new Burst[0]; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve y { get { return ps.m_VelocityY; } set { ps.m_VelocityY = value; } }
        }

        [Serializable]
        public struct Burst
        {
            public float time;
            public short minCount;
            public short maxCount;
            public int cycleCount;
            public float repeatInterval;

            public Burst(float _time, short _minCount, short _maxCount, int _cycleCount, float _repeatInterval)
            {
                time = _time; minCount = _minCount; maxCount = _maxCount; cycleCount = _cycleCount; repeatInterval = _repeatInterval;
            }
        }

        // Constant or random-between-two-constants value (the modes the game uses).
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant) { constantMin = 0f; constantMax = constant; }
        }

        // One colour, or random between two colours; color is the same value as colorMax, as in Unity.
        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color) { colorMin = Color.black; colorMax = color; }

            public Color color { get { return colorMax; } set { colorMax = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
