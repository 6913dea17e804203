// Stand-in for DG.Tweening.Plugins (DOTween): the plugin base, the plug options and the value plugins (float, int, vectors, colour, rotation, string, punch, shake).
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { void Reset(); }
    public struct NoOptions : IPlugOptions { public void Reset() { } }
    public struct FloatOptions : IPlugOptions { public bool snapping; public void Reset() { snapping = false; } }
    public struct VectorOptions : IPlugOptions { public AxisConstraint axisConstraint; public bool snapping; public void Reset() { axisConstraint = AxisConstraint.None; snapping = false; } }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; public void Reset() { alphaOnly = false; } }
    public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; public AxisConstraint axisConstraint; public Vector3 up; public void Reset() { rotateMode = RotateMode.Fast; axisConstraint = AxisConstraint.None; up = Vector3.zero; } }
    public struct StringOptions : IPlugOptions { public bool richTextEnabled; public ScrambleMode scrambleMode; public char[] scrambledChars; public void Reset() { richTextEnabled = false; scrambleMode = ScrambleMode.None; scrambledChars = null; } }
    public struct Vector3ArrayOptions : IPlugOptions { public AxisConstraint axisConstraint; public bool snapping; public float[] durations; public void Reset() { axisConstraint = AxisConstraint.None; snapping = false; durations = null; } }
}

namespace DG.Tweening.Plugins.Core
{
    public interface ITweenPlugin { }

    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> : ITweenPlugin where TPlugOptions : struct, IPlugOptions
    {
        public virtual void Reset(TweenerCore<T1, T2, TPlugOptions> t) { t.plugOptions.Reset(); }
        public abstract void SetFrom(TweenerCore<T1, T2, TPlugOptions> t, bool isRelative);
        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);
        public abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);
        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);
        public abstract float GetSpeedBasedDuration(TPlugOptions options, float unitsXSecond, T2 changeValue);
        public abstract void EvaluateAndApply(TPlugOptions options, Tween t, bool isRelative, DOGetter<T1> getter, DOSetter<T1> setter, float elapsed, T2 startValue, T2 changeValue, float duration, bool usingInversePosition, int incrementalLoops);

        protected static float Ease(Tween t, float elapsed, float duration) { return EaseManager.Evaluate(t.easeType, t.customEase, elapsed, duration, t.easeOvershootOrAmplitude, t.easePeriod); }
    }

    // Plugins whose start, end and change values have the type of the property itself.
    public abstract class ValuePlugin<T, TPlugOptions> : ABSTweenPlugin<T, T, TPlugOptions> where TPlugOptions : struct, IPlugOptions
    {
        protected abstract T Add(T a, T b);
        protected abstract T Sub(T a, T b);
        protected abstract T Lerp(TPlugOptions options, T start, T change, float eased);
        protected abstract float Length(T change);
        protected virtual T Constrain(TPlugOptions options, T current, T value) { return value; }

        public override void SetFrom(TweenerCore<T, T, TPlugOptions> t, bool isRelative)
        {
            T prevEndValue = t.endValue;
            t.endValue = t.getter();
            t.startValue = isRelative ? Add(t.endValue, prevEndValue) : prevEndValue;
            t.setter(Constrain(t.plugOptions, t.getter(), t.startValue));
        }
        public override T ConvertToStartValue(TweenerCore<T, T, TPlugOptions> t, T value) { return value; }
        public override void SetRelativeEndValue(TweenerCore<T, T, TPlugOptions> t) { t.endValue = Add(t.startValue, t.endValue); }
        public override void SetChangeValue(TweenerCore<T, T, TPlugOptions> t) { t.changeValue = Sub(t.endValue, t.startValue); }
        public override float GetSpeedBasedDuration(TPlugOptions options, float unitsXSecond, T changeValue) { float d = Length(changeValue) / unitsXSecond; return d < 0 ? -d : d; }
        public override void EvaluateAndApply(TPlugOptions options, Tween t, bool isRelative, DOGetter<T> getter, DOSetter<T> setter, float elapsed, T startValue, T changeValue, float duration, bool usingInversePosition, int incrementalLoops)
        {
            T start = startValue;
            for (int i = 0; i < incrementalLoops; i++) start = Add(start, changeValue);
            setter(Constrain(options, getter(), Lerp(options, start, changeValue, Ease(t, elapsed, duration))));
        }
    }

    public class FloatPlugin : ValuePlugin<float, FloatOptions>
    {
        protected override float Add(float a, float b) { return a + b; }
        protected override float Sub(float a, float b) { return a - b; }
        protected override float Length(float change) { return change; }
        protected override float Lerp(FloatOptions o, float start, float change, float eased) { float v = start + change * eased; return o.snapping ? (float)Math.Round(v) : v; }
    }

    public class IntPlugin : ValuePlugin<int, NoOptions>
    {
        protected override int Add(int a, int b) { return a + b; }
        protected override int Sub(int a, int b) { return a - b; }
        protected override float Length(int change) { return change; }
        protected override int Lerp(NoOptions o, int start, int change, float eased) { return (int)Math.Round(start + change * eased); }
    }

    public class Vector2Plugin : ValuePlugin<Vector2, VectorOptions>
    {
        protected override Vector2 Add(Vector2 a, Vector2 b) { return a + b; }
        protected override Vector2 Sub(Vector2 a, Vector2 b) { return a - b; }
        protected override float Length(Vector2 change) { return change.magnitude; }
        protected override Vector2 Lerp(VectorOptions o, Vector2 start, Vector2 change, float eased)
        {
            var v = new Vector2(start.x + change.x * eased, start.y + change.y * eased);
            if (o.snapping) { v.x = (float)Math.Round(v.x); v.y = (float)Math.Round(v.y); }
            return v;
        }
        protected override Vector2 Constrain(VectorOptions o, Vector2 current, Vector2 value)
        {
            if (o.axisConstraint == AxisConstraint.X) return new Vector2(value.x, current.y);
            if (o.axisConstraint == AxisConstraint.Y) return new Vector2(current.x, value.y);
            return value;
        }
    }

    public class Vector3Plugin : ValuePlugin<Vector3, VectorOptions>
    {
        protected override Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
        protected override Vector3 Sub(Vector3 a, Vector3 b) { return a - b; }
        protected override float Length(Vector3 change) { return change.magnitude; }
        protected override Vector3 Lerp(VectorOptions o, Vector3 start, Vector3 change, float eased)
        {
            var v = new Vector3(start.x + change.x * eased, start.y + change.y * eased, start.z + change.z * eased);
            if (o.snapping) { v.x = (float)Math.Round(v.x); v.y = (float)Math.Round(v.y); v.z = (float)Math.Round(v.z); }
            return v;
        }
        protected override Vector3 Constrain(VectorOptions o, Vector3 current, Vector3 value)
        {
            switch (o.axisConstraint)
            {
                case AxisConstraint.X: return new Vector3(value.x, current.y, current.z);
                case AxisConstraint.Y: return new Vector3(current.x, value.y, current.z);
                case AxisConstraint.Z: return new Vector3(current.x, current.y, value.z);
                default: return value;
            }
        }
    }

    public class ColorPlugin : ValuePlugin<Color, ColorOptions>
    {
        protected override Color Add(Color a, Color b) { return a + b; }
        protected override Color Sub(Color a, Color b) { return a - b; }
        protected override float Length(Color change) { return Math.Abs(change.r) + Math.Abs(change.g) + Math.Abs(change.b) + Math.Abs(change.a); }
        protected override Color Lerp(ColorOptions o, Color start, Color change, float eased) { return new Color(start.r + change.r * eased, start.g + change.g * eased, start.b + change.b * eased, start.a + change.a * eased); }
        protected override Color Constrain(ColorOptions o, Color current, Color value) { return o.alphaOnly ? new Color(current.r, current.g, current.b, value.a) : value; }
    }

    // Types the end string over the start one, character by character from the left.
    public class StringPlugin : ABSTweenPlugin<string, string, StringOptions>
    {
        public override void SetFrom(TweenerCore<string, string, StringOptions> t, bool isRelative)
        {
            string prevEndValue = t.endValue;
            t.endValue = t.getter();
            t.startValue = prevEndValue;
            t.setter(t.startValue);
        }
        public override string ConvertToStartValue(TweenerCore<string, string, StringOptions> t, string value) { return value ?? ""; }
        public override void SetRelativeEndValue(TweenerCore<string, string, StringOptions> t) { t.endValue = t.startValue + t.endValue; }
        public override void SetChangeValue(TweenerCore<string, string, StringOptions> t) { t.changeValue = t.endValue ?? ""; }
        public override float GetSpeedBasedDuration(StringOptions options, float unitsXSecond, string changeValue) { return (changeValue == null ? 0 : changeValue.Length) / unitsXSecond; }
        /// <summary>
        /// richTextEnabled is ignored, so tags in the strings are typed out and counted like any
        /// other characters. DOTween skips over rich-text tags when that option is on.
        /// </summary>
        public override void EvaluateAndApply(StringOptions options, Tween t, bool isRelative, DOGetter<string> getter, DOSetter<string> setter, float elapsed, string startValue, string changeValue, float duration, bool usingInversePosition, int incrementalLoops)
        {
            startValue = startValue ?? ""; changeValue = changeValue ?? "";
            float eased = Ease(t, elapsed, duration);
            int len = changeValue.Length;
            int count = eased >= 1 ? len : (int)Math.Round(len * eased);
            if (count < 0) count = 0; if (count > len) count = len;
            var sb = new StringBuilder(changeValue.Substring(0, count));
            if (options.scrambleMode != ScrambleMode.None && count < len)
            {
                string chars = options.scrambleMode == ScrambleMode.Uppercase ? "ABCDEFGHIJKLMNOPQRSTUVWXYZ" : options.scrambleMode == ScrambleMode.Lowercase ? "abcdefghijklmnopqrstuvwxyz"
                    : options.scrambleMode == ScrambleMode.Numerals ? "0123456789" : options.scrambleMode == ScrambleMode.Custom && options.scrambledChars != null ? new string(options.scrambledChars) : "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
                for (int i = count; i < len; i++) sb.Append(chars[UnityEngine.Random.Range(0, chars.Length)]);
            }
            else if (startValue.Length > count) sb.Append(startValue.Substring(count));
            setter(sb.ToString());
        }
    }

    // Rotations: the values are euler angles, applied as a quaternion; Fast mode takes the shortest way round.
    public class QuaternionPlugin : ABSTweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        public override void SetFrom(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, bool isRelative)
        {
            Vector3 prevEndValue = t.endValue;
            t.endValue = t.getter().eulerAngles;
            t.startValue = isRelative ? t.endValue + prevEndValue : prevEndValue;
            t.setter(Quaternion.Euler(t.startValue));
        }
        public override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value) { return value.eulerAngles; }
        public override void SetRelativeEndValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t) { t.endValue += t.startValue; }
        public override void SetChangeValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            Vector3 change = t.endValue - t.startValue;
            // Only Fast mode gets special handling. FastBeyond360 and both axis-add modes fall
            // through to a plain euler interpolation, while DOTween applies WorldAxisAdd and
            // LocalAxisAdd as quaternion rotations added to the start rotation. The up vector and
            // axisConstraint options are never read.
            if (t.plugOptions.rotateMode == RotateMode.Fast && !t.isRelative)
            {
                Vector3 end = t.endValue;
                for (int i = 0; i < 3; i++)
                {
                    float c = (end[i] - t.startValue[i]) % 360f;
                    if (c > 180) c -= 360; else if (c < -180) c += 360;
                    change[i] = c;
                }
            }
            t.changeValue = change;
        }
        public override float GetSpeedBasedDuration(QuaternionOptions options, float unitsXSecond, Vector3 changeValue) { return changeValue.magnitude / unitsXSecond; }
        public override void EvaluateAndApply(QuaternionOptions options, Tween t, bool isRelative, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, float elapsed, Vector3 startValue, Vector3 changeValue, float duration, bool usingInversePosition, int incrementalLoops)
        {
            Vector3 start = startValue + changeValue * incrementalLoops;
            float eased = Ease(t, elapsed, duration);
            setter(Quaternion.Euler(new Vector3(start.x + changeValue.x * eased, start.y + changeValue.y * eased, start.z + changeValue.z * eased)));
        }
    }

    // Punches and shakes: the end value is the strength; the property swings round its start value and settles back on it.
    public class OscillationPlugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        private readonly int m_Vibrato;
        private readonly float m_Elasticity;
        private readonly bool m_Shake;
        private readonly float m_Randomness;
        private Vector3[] m_Directions;

        /// <summary>
        /// DOTween builds punches and shakes as tweens over a precomputed array of points with its
        /// Vector3Array plugin. This stub instead computes a decaying sine offset on each update,
        /// so the individual swings differ. ShakeRandomnessMode and the snapping and axisConstraint
        /// options are not read.
        /// </summary>
        public OscillationPlugin(bool shake, int vibrato, float elasticityOrRandomness)
        {
            m_Shake = shake; m_Vibrato = Math.Max(1, vibrato);
            m_Elasticity = Mathf.Clamp01(elasticityOrRandomness); m_Randomness = elasticityOrRandomness;
        }

        public override void SetFrom(TweenerCore<Vector3, Vector3, VectorOptions> t, bool isRelative) { }
        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value) { return value; }
        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, VectorOptions> t) { }
        public override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.changeValue = t.endValue;
            if (!m_Shake) return;
            m_Directions = new Vector3[m_Vibrato];
            for (int i = 0; i < m_Vibrato; i++)
            {
                float angle = UnityEngine.Random.Range(-m_Randomness, m_Randomness) * Mathf.Deg2Rad + i * Mathf.PI;
                m_Directions[i] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), Mathf.Sin(angle * 0.5f));
            }
        }
        public override float GetSpeedBasedDuration(VectorOptions options, float unitsXSecond, Vector3 changeValue) { return changeValue.magnitude / unitsXSecond; }
        public override void EvaluateAndApply(VectorOptions options, Tween t, bool isRelative, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float elapsed, Vector3 startValue, Vector3 changeValue, float duration, bool usingInversePosition, int incrementalLoops)
        {
            float p = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            if (p >= 1) { setter(startValue); return; }
            float decay = 1 - p;
            Vector3 offset;
            if (m_Shake)
            {
                int step = Math.Min(m_Vibrato - 1, (int)(p * m_Vibrato));
                Vector3 d = m_Directions[step];
                offset = new Vector3(changeValue.x * d.x, changeValue.y * d.y, changeValue.z * d.z) * decay * Mathf.Sin((p * m_Vibrato - step) * Mathf.PI);
            }
            else
            {
                float wave = Mathf.Sin(p * m_Vibrato * Mathf.PI);
                if (wave < 0) wave *= m_Elasticity;
                offset = changeValue * (wave * decay);
            }
            setter(startValue + offset);
        }
    }
}
