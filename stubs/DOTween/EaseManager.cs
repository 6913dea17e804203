// Stand-in for DG.Tweening.Core.Easing (DOTween): the easing equations.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        private const float PiOver2 = (float)(Math.PI * 0.5), TwoPi = (float)(Math.PI * 2);

        // The eased fraction (0..1, may overshoot) of time over duration.
        public static float Evaluate(Ease easeType, EaseFunction customEase, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0) return 1;
            float p = time / duration;
            switch (easeType)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return -(float)Math.Cos(p * PiOver2) + 1;
                case Ease.OutSine: return (float)Math.Sin(p * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1);
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return -p * (p - 2);
                case Ease.InOutQuad: p *= 2; if (p < 1) return 0.5f * p * p; p--; return -0.5f * (p * (p - 2) - 1);
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: p -= 1; return p * p * p + 1;
                case Ease.InOutCubic: p *= 2; if (p < 1) return 0.5f * p * p * p; p -= 2; return 0.5f * (p * p * p + 2);
                case Ease.InQuart: return p * p * p * p;
                case Ease.OutQuart: p -= 1; return -(p * p * p * p - 1);
                case Ease.InOutQuart: p *= 2; if (p < 1) return 0.5f * p * p * p * p; p -= 2; return -0.5f * (p * p * p * p - 2);
                case Ease.InQuint: return p * p * p * p * p;
                case Ease.OutQuint: p -= 1; return p * p * p * p * p + 1;
                case Ease.InOutQuint: p *= 2; if (p < 1) return 0.5f * p * p * p * p * p; p -= 2; return 0.5f * (p * p * p * p * p + 2);
                case Ease.InExpo: return time == 0 ? 0 : (float)Math.Pow(2, 10 * (p - 1));
                case Ease.OutExpo: return time == duration ? 1 : (-(float)Math.Pow(2, -10 * p) + 1);
                case Ease.InOutExpo:
                    if (time == 0) return 0;
                    if (time == duration) return 1;
                    p *= 2;
                    if (p < 1) return 0.5f * (float)Math.Pow(2, 10 * (p - 1));
                    return 0.5f * (-(float)Math.Pow(2, -10 * --p) + 2);
                case Ease.InCirc: return -((float)Math.Sqrt(1 - p * p) - 1);
                case Ease.OutCirc: p -= 1; return (float)Math.Sqrt(1 - p * p);
                case Ease.InOutCirc: p *= 2; if (p < 1) return -0.5f * ((float)Math.Sqrt(1 - p * p) - 1); p -= 2; return 0.5f * ((float)Math.Sqrt(1 - p * p) + 1);
                // A non-zero period is read here as a fraction of the duration, like the 0.3
                // default. DOTween scales only its default by the duration and reads a given
                // period in the tween's own time units.
                case Ease.InElastic: return Elastic(p, overshootOrAmplitude, period == 0 ? 0.3f : period, 0);
                case Ease.OutElastic: return Elastic(p, overshootOrAmplitude, period == 0 ? 0.3f : period, 1);
                case Ease.InOutElastic: return Elastic(p, overshootOrAmplitude, period == 0 ? 0.45f : period, 2);
                case Ease.InBack: return p * p * ((overshootOrAmplitude + 1) * p - overshootOrAmplitude);
                case Ease.OutBack: p -= 1; return p * p * ((overshootOrAmplitude + 1) * p + overshootOrAmplitude) + 1;
                case Ease.InOutBack:
                {
                    float s = overshootOrAmplitude * 1.525f;
                    p *= 2;
                    if (p < 1) return 0.5f * (p * p * ((s + 1) * p - s));
                    p -= 2;
                    return 0.5f * (p * p * ((s + 1) * p + s) + 2);
                }
                case Ease.InBounce: return 1 - BounceOut(1 - p);
                case Ease.OutBounce: return BounceOut(p);
                case Ease.InOutBounce: return p < 0.5f ? (1 - BounceOut(1 - 2 * p)) * 0.5f : BounceOut(2 * p - 1) * 0.5f + 0.5f;
                case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return Flash(easeType, p, overshootOrAmplitude, period);
                case Ease.INTERNAL_Zero: return 1;
                // A null custom ease falls back to linear here, whereas DOTween calls the delegate
                // without that check.
                case Ease.INTERNAL_Custom: return customEase != null ? customEase(time, duration, overshootOrAmplitude, period) : p;
                default: return -p * (p - 2);
            }
        }

        private static float Elastic(float p, float amplitude, float period, int mode)
        {
            if (p <= 0) return 0;
            if (p >= 1) return 1;
            float s;
            if (amplitude < 1) { amplitude = 1; s = period / 4; }
            else s = period / TwoPi * (float)Math.Asin(1 / amplitude);
            if (mode == 0) { p -= 1; return -(amplitude * (float)Math.Pow(2, 10 * p) * (float)Math.Sin((p - s) * TwoPi / period)); }
            if (mode == 1) return amplitude * (float)Math.Pow(2, -10 * p) * (float)Math.Sin((p - s) * TwoPi / period) + 1;
            p *= 2;
            if (p < 1) { p -= 1; return -0.5f * (amplitude * (float)Math.Pow(2, 10 * p) * (float)Math.Sin((p - s) * TwoPi / period)); }
            p -= 1;
            return amplitude * (float)Math.Pow(2, -10 * p) * (float)Math.Sin((p - s) * TwoPi / period) * 0.5f + 1;
        }

        private static float BounceOut(float p)
        {
            if (p < 1 / 2.75f) return 7.5625f * p * p;
            if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
            if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
            p -= 2.625f / 2.75f;
            return 7.5625f * p * p + 0.984375f;
        }

        // Flashes: overshoot is the number of flashes, each going out from the linear path and back; period (-1..1) shifts their strength towards the start or the end.
        private static float Flash(Ease ease, float p, float flashes, float period)
        {
            int steps = Math.Max(1, (int)Math.Ceiling(flashes));
            float stepLength = 1f / steps;
            int step = Math.Min(steps - 1, (int)(p / stepLength));
            float inStep = (p - step * stepLength) / stepLength;
            float wave = (float)Math.Sin(inStep * Math.PI);
            float strength = 1f - (ease == Ease.InFlash ? 1 - p : ease == Ease.OutFlash ? p : ease == Ease.InOutFlash ? Math.Abs(2 * p - 1) : 0) * Math.Max(0, Math.Min(1, (period + 1) * 0.5f));
            float value = p + wave * strength * stepLength * (step % 2 == 0 ? 1 : -1);
            return p >= 1 ? 1 : Math.Max(0, Math.Min(1, value));
        }
    }
}
