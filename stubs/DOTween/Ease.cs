// Stand-in for DOTween: the Ease curves src names.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only these curves exist. The real Ease starts with an Unset member and has many more curves,
    /// so integer values differ and casts or stored numbers do not carry over.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, InQuad, OutQuad, InOutQuad, OutCubic, OutQuint, InOutQuint, InOutCirc, InBack, OutBack, OutBounce
    }

    internal static class EaseCurve
    {
        private const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(2f - 2f * t, 2) / 2f;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.OutQuint: return 1f - Pow(1f - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(2f - 2f * t, 5) / 2f;
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1f - Pow(2f * t, 2))) / 2f
                        : ((float)Math.Sqrt(1f - Pow(2f - 2f * t, 2)) + 1f) / 2f;
                case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
                case Ease.OutBack: return 1f + (Back + 1f) * Pow(t - 1f, 3) + Back * Pow(t - 1f, 2);
                case Ease.OutBounce: return OutBounce(t);
                default: return t;
            }
        }

        private static float Pow(float x, int n)
        {
            return (float)Math.Pow(x, n);
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
