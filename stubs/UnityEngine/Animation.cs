// Stand-in for UnityEngine (Unity engine): Animator (parameters and played states, no controller asset), AnimationClip, AnimationCurve with real evaluation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum WeightedMode { None = 0, In = 1, Out = 2, Both = 3 }

    public class Motion : Object { public bool isLooping { get; protected set; } }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name] { get { return m_Overrides.TryGetValue(name, out var c) ? c : null; } set { m_Overrides[name] = value; } }
        public AnimationClip this[AnimationClip clip] { get { return this[clip.name]; } set { this[clip.name] = value; } }
    }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath, m_Name, m_Tag; internal float m_NormalizedTime, m_Length, m_Speed; internal bool m_Loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_Name; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
        public int fullPathHash { get { return m_FullPath; } }
        [Obsolete] public int nameHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public int tagHash { get { return m_Tag; } }
        public bool loop { get { return m_Loop; } }
    }
    public struct AnimatorTransitionInfo
    {
        public bool IsName(string name) { return false; }
        public bool IsUserName(string name) { return false; }
        public int fullPathHash { get { return 0; } }
        public int nameHash { get { return 0; } }
        public float normalizedTime { get { return 0f; } }
        public bool anyState { get { return false; } }
    }

    /// <summary>
    /// No controller asset is here, so no transitions run: the animator keeps its parameters (SetTrigger, SetBool...)
    /// and the state last started with Play/CrossFade, whose normalized time runs with the simulated clock (one second per loop).
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        readonly Dictionary<int, (int hash, float start)> m_States = new Dictionary<int, (int, float)>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool fireEvents { get; set; } = true;
        public bool logWarnings { get; set; } = true;
        public bool isInitialized { get { return isActiveAndEnabled; } }
        public bool hasBoundPlayables { get { return false; } }
        public int layerCount { get { return 1; } }
        public int parameterCount { get { return m_Params.Count; } }
        /// <summary>
        /// Always empty in this stub, while Unity returns the parameters defined in the controller;
        /// parameterCount above likewise counts only the hashes set or reset so far, not the
        /// controller's parameters.
        /// </summary>
        public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }
        public bool isHuman { get { return false; } }
        public bool hasRootMotion { get { return false; } }
        public float playbackTime { get; set; }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }

        /// <summary>Unity's parameter and state hash (CRC-32 of the name).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? "")) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            return (int)(crc ^ 0xFFFFFFFF);
        }

        T Get<T>(int id) { return m_Params.TryGetValue(id, out var v) && v is T t ? t : default(T); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// A trigger stays true here until ResetTrigger or Rebind, because no transition ever
        /// consumes it, unlike Unity, where a transition that fires on it clears it.
        /// </summary>
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Params[id] = false; }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        /// <summary>
        /// The damping arguments are ignored and the value is set at once, unlike Unity, which
        /// moves the parameter toward the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public bool IsParameterControlledByCurve(string name) { return false; }

        public void Play(string stateName) { Play(StringToHash(StateName(stateName)), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(StateName(stateName)), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(StateName(stateName)), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            float t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_States[l] = (stateNameHash, Time.time - t / Math.Max(0.0001f, Math.Abs(speed)));
        }
        static string StateName(string s) { int dot = s.LastIndexOf('.'); return dot >= 0 ? s.Substring(dot + 1) : s; }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Play(stateName, layer, fixedTime); }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { Play(stateHashName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Play(stateName, layer, fixedTimeOffset); }
        public bool HasState(int layerIndex, int stateID) { return m_States.TryGetValue(layerIndex, out var s) && s.hash == stateID; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!m_States.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo { m_Length = 1f, m_Speed = speed };
            float t = (Time.time - s.start) * speed;
            // The length is always one second and loop is always false here, unlike Unity, which
            // reports the playing state's own length and looping.
            return new AnimatorStateInfo { m_Name = s.hash, m_FullPath = s.hash, m_NormalizedTime = t, m_Length = 1f, m_Speed = speed, m_Loop = false };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        /// <summary>
        /// Always false in this stub, so a CrossFade switches state at once, unlike Unity, which
        /// reports true while the crossfade blends.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        /// <summary>
        /// Only the base layer is known here, unlike Unity, which looks up the controller's layers
        /// by name.
        /// </summary>
        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : null; }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : 0f; }
        /// <summary>
        /// The weight is dropped and GetLayerWeight keeps returning fixed values, unlike Unity,
        /// which stores the weight for the layer.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { }
        public void Rebind() { m_Params.Clear(); m_States.Clear(); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which steps the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
        public void StopPlayback() { }
        public void StartPlayback() { }
        public void WriteDefaultValues() { }
    }
    public sealed class Avatar : Object { public bool isValid { get { return false; } } public bool isHuman { get { return false; } } }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public AnimationState animationState { get { return null; } }
        public AnimatorStateInfo animatorStateInfo { get { return new AnimatorStateInfo(); } }
        public bool isFiredByAnimator { get { return false; } }
        public bool isFiredByLegacy { get { return false; } }
    }
    public sealed class AnimationState { public float time { get; set; } public float normalizedTime { get; set; } public float speed { get; set; } = 1f; public float length { get; internal set; } public string name { get; set; } public bool enabled { get; set; } public float weight { get; set; } public WrapMode wrapMode { get; set; } public AnimationClip clip { get; internal set; } }

    /// <summary>A clip that holds curves set on it (SetCurve) for its GameObject's transform and applies them in SampleAnimation.</summary>
    public sealed class AnimationClip : Motion
    {
        readonly List<(string path, Type type, string property, AnimationCurve curve)> m_Curves = new List<(string, Type, string, AnimationCurve)>();
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public AnimationClip() { name = ""; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool empty { get { return m_Curves.Count == 0; } }
        public bool humanMotion { get { return false; } }
        public Bounds localBounds { get; set; }
        public float length { get { return m_Curves.Count == 0 ? 0f : m_Curves.Max(c => c.curve.length == 0 ? 0f : c.curve[c.curve.length - 1].time); } }
        public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events.Clear(); if (value != null) m_Events.AddRange(value.OrderBy(e => e.time)); } }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
            if (curve != null) m_Curves.Add((relativePath, type, propertyName, curve));
        }
        public void ClearCurves() { m_Curves.Clear(); }
        public void EnsureQuaternionContinuity() { }
        /// <summary>
        /// Only transform local position, scale and Euler angles and RectTransform anchored
        /// position and size delta are applied; any other bound property is skipped, unlike Unity,
        /// which samples every property the clip animates.
        /// </summary>
        public void SampleAnimation(GameObject go, float time)
        {
            foreach (var c in m_Curves)
            {
                var t = string.IsNullOrEmpty(c.path) ? go.transform : go.transform.Find(c.path);
                if ((object)t == null || (c.type != typeof(Transform) && c.type != typeof(RectTransform))) continue;
                float v = c.curve.Evaluate(time);
                string p = c.property;
                if (p.StartsWith("m_LocalPosition.") || p.StartsWith("localPosition.")) { var lp = t.localPosition; lp[Axis(p)] = v; t.localPosition = lp; }
                else if (p.StartsWith("m_LocalScale.") || p.StartsWith("localScale.")) { var ls = t.localScale; ls[Axis(p)] = v; t.localScale = ls; }
                else if (p.StartsWith("localEulerAnglesRaw.") || p.StartsWith("localEulerAngles.")) { var e = t.localEulerAngles; e[Axis(p)] = v; t.localEulerAngles = e; }
                else if (t is RectTransform rt && p.StartsWith("m_AnchoredPosition.")) { var ap = rt.anchoredPosition; ap[Axis(p)] = v; rt.anchoredPosition = ap; }
                else if (t is RectTransform rt2 && p.StartsWith("m_SizeDelta.")) { var sd = rt2.sizeDelta; sd[Axis(p)] = v; rt2.sizeDelta = sd; }
            }
        }
        static int Axis(string p) { char c = p[p.Length - 1]; return c == 'x' ? 0 : c == 'y' ? 1 : 2; }
    }

    [Serializable]
    public struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent, m_InWeight, m_OutWeight; int m_WeightedMode, m_TangentMode;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; m_InWeight = m_OutWeight = 1f / 3f; m_WeightedMode = 0; m_TangentMode = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight) : this(time, value, inTangent, outTangent) { m_InWeight = inWeight; m_OutWeight = outWeight; m_WeightedMode = (int)WeightedMode.Both; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
        public float inWeight { get { return m_InWeight; } set { m_InWeight = value; } }
        public float outWeight { get { return m_OutWeight; } set { m_OutWeight = value; } }
        public WeightedMode weightedMode { get { return (WeightedMode)m_WeightedMode; } set { m_WeightedMode = (int)value; } }
        [Obsolete] public int tangentMode { get { return m_TangentMode; } set { m_TangentMode = value; } }
    }

    /// <summary>Keys joined by cubic Hermite segments, as Unity evaluates them; infinite tangents make a step.</summary>
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] List<Keyframe> m_Keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { if (keys != null) m_Keys.AddRange(keys); Sort(); }
        void Sort() { m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        public Keyframe[] keys { get { return m_Keys.ToArray(); } set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }
        public int length { get { return m_Keys.Count; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            if (m_Keys.Any(k => k.time == key.time)) return -1;
            m_Keys.Add(key); Sort(); return m_Keys.FindIndex(k => k.time == key.time);
        }
        public int MoveKey(int index, Keyframe key) { m_Keys.RemoveAt(index); return AddKey(key); }
        public void RemoveKey(int index) { m_Keys.RemoveAt(index); }
        public void SmoothTangents(int index, float weight)
        {
            // The weight argument is ignored; the key's tangents are set to the slope between its
            // two neighbours, unlike Unity, which uses the weight when smoothing.
            if (index <= 0 || index >= m_Keys.Count - 1) return;
            var p = m_Keys[index - 1]; var n = m_Keys[index + 1]; var k = m_Keys[index];
            float t = (n.value - p.value) / (n.time - p.time);
            k.inTangent = k.outTangent = t; m_Keys[index] = k;
        }
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float t0 = m_Keys[0].time, t1 = m_Keys[n - 1].time, span = t1 - t0;
            if (time < t0) time = Wrap(time, t0, span, preWrapMode);
            else if (time > t1) time = Wrap(time, t0, span, postWrapMode);
            if (time <= t0) return m_Keys[0].value;
            if (time >= t1) return m_Keys[n - 1].value;
            int i = 1;
            while (i < n && m_Keys[i].time < time) i++;
            var a = m_Keys[i - 1]; var b = m_Keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float u = (time - a.time) / dt, u2 = u * u, u3 = u2 * u;
            float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
            // The key weights and weightedMode are not used here, so a weighted key is evaluated
            // as a plain Hermite segment, unlike Unity, which bends weighted tangents.
            return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * m0 + (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * m1;
        }
        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong: return start + Mathf.PingPong(time - start, span);
                default: return time;
            }
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return Linear(timeStart, value, timeEnd, value); }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public override bool Equals(object o) { return o is AnimationCurve c && Equals(c); }
        public bool Equals(AnimationCurve other) { return other != null && m_Keys.SequenceEqual(other.m_Keys); }
        public override int GetHashCode() { return m_Keys.Count; }
    }
}
