// Stand-in for DOTween (not available here): the ease equations (standard Penner forms) for the eases the game uses.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Maps the elapsed fraction of a loop to its eased fraction for the eases listed in Ease;
    /// Sequence.Warp and the tweeners call it, and any other value falls back to linear.
    /// </summary>
    internal static class EaseCurves
    {
        const float HalfPi = (float)(Math.PI / 2);
        const float ElasticPeriod = 0.3f;

        // Maps the elapsed fraction t (0..1) of a loop to the eased fraction.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic:
                    if (t < 0.5f) return 4f * t * t * t;
                    { float u = 2f * t - 2f; return 0.5f * u * u * u + 1f; }
                case Ease.InCirc: return -((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) - 1f);
                case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(Math.Max(0f, 1f - u * u)); }
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    {
                        float s = ElasticPeriod / 4f, u = t - 1f;
                        return -(float)(Math.Pow(2, 10 * u) * Math.Sin((u - s) * (2 * Math.PI) / ElasticPeriod));
                    }
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    {
                        float s = ElasticPeriod / 4f;
                        return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - s) * (2 * Math.PI) / ElasticPeriod)) + 1f;
                    }
                default: return t;
            }
        }
    }
}
