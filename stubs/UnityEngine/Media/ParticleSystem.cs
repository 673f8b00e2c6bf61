// Stand-in for Unity's UnityEngine (engine not available here): ParticleSystem with the modules the game sets; it keeps
// the start colour, lifetime and upward velocity (no particles are simulated).
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] MinMaxCurve m_VelocityY;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

        public void Play() { }

        public void Stop() { }

        public void Clear() { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } }
        }

        public struct EmissionModule
        {
            public void SetBursts(Burst[] bursts) { }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve y { get { return ps.m_VelocityY; } set { ps.m_VelocityY = value; } }
        }

        public struct Burst
        {
            public Burst(float _time, short _minCount, short _maxCount, int _cycleCount, float _repeatInterval) { }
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
