// Stand-in for UnityEngine (Unity engine): particles, lights, RectTransformUtility, text generation, asset bundles, quality and screenshot settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    /// <summary>
    /// Particles without a renderer: Play/Stop/Pause track the state, Emit adds particles with the main module's start
    /// values, and they live out their lifetime on the simulated clock. Nothing emits on its own.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; constant = max; }
            public float Evaluate(float time) { return mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, 0.5f) : mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(time) * curveMultiplier : constant; }
            public float Evaluate(float time, float lerp) { return mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, lerp) : Evaluate(time); }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; color = max; }
            public Color Evaluate(float time) { return mode == ParticleSystemGradientMode.Gradient && gradient != null ? gradient.Evaluate(time) : mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(colorMin, colorMax, 0.5f) : color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem ps) : this() { m_System = ps; }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = Math.Max(0, value); } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            /// <summary>
            /// The value is kept only in this struct copy, because main returns a new MainModule on
            /// each read, so it is lost the next time main is read. In Unity, module setters write
            /// through to the system. The same holds for gravityModifier and stopAction below.
            /// </summary>
            public MinMaxCurve startDelay { get; set; }
            public MinMaxCurve gravityModifier { get; set; }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_System.m_Space; } set { m_System.m_Space = value; } }
            public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
            public bool useUnscaledTime { get { return m_System.m_Unscaled; } set { m_System.m_Unscaled = value; } }
            public ParticleSystemScalingMode scalingMode { get { return m_System.m_ScalingMode; } set { m_System.m_ScalingMode = value; } }
            public ParticleSystemStopAction stopAction { get; set; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem ps) : this() { m_System = ps; }
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            /// <summary>
            /// The value lives only in this EmissionModule copy, so it is lost on the next read of
            /// emission. In Unity it is stored on the system.
            /// </summary>
            public MinMaxCurve rateOverDistance { get; set; }
        }
        public struct EmitParams
        {
            public Vector3? m_Position; public Vector3? m_Velocity; public float? m_Size; public float? m_Lifetime; public Color32? m_Color;
            public Vector3 position { get { return m_Position ?? Vector3.zero; } set { m_Position = value; } }
            public Vector3 velocity { get { return m_Velocity ?? Vector3.zero; } set { m_Velocity = value; } }
            public float startSize { get { return m_Size ?? 0f; } set { m_Size = value; } }
            public float startLifetime { get { return m_Lifetime ?? 0f; } set { m_Lifetime = value; } }
            public Color32 startColor { get { return m_Color ?? new Color32(255, 255, 255, 255); } set { m_Color = value; } }
        }
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 totalVelocity { get { return velocity; } }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float rotation { get; set; }
            public Vector3 rotation3D { get; set; }
            public float angularVelocity { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get { return new Vector3(startSize, startSize, startSize); } set { startSize = value.x; } }
            public Color32 startColor { get; set; }
            public uint randomSeed { get; set; }
            /// <summary>
            /// These methods return the start values unchanged. Unity instead applies the system's
            /// over-lifetime modules to the particle's current color and size.
            /// </summary>
            public Color32 GetCurrentColor(ParticleSystem system) { return startColor; }
            public float GetCurrentSize(ParticleSystem system) { return startSize; }
            public Vector3 GetCurrentSize3D(ParticleSystem system) { return startSize3D; }
        }

        internal float m_Duration = 5f, m_SimulationSpeed = 1f;
        internal bool m_Loop = true, m_PlayOnAwake = true, m_Unscaled, m_EmissionEnabled = true;
        internal int m_MaxParticles = 1000;
        internal MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotation = 0f, m_RateOverTime = 10f;
        internal MinMaxGradient m_StartColor = Color.white;
        internal ParticleSystemSimulationSpace m_Space;
        internal ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        readonly List<(Particle p, float born)> m_Particles = new List<(Particle, float)>();
        bool m_Playing, m_Paused;
        float m_StartedAt;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused && particleCount == 0; } }
        public bool isEmitting { get { return isPlaying; } }
        public float time { get { return m_Playing ? Now - m_StartedAt : 0f; } set { m_StartedAt = Now - value; } }
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }
        float Now { get { return m_Unscaled ? Time.unscaledTime : Time.time; } }
        void Expire() { float now = Now; m_Particles.RemoveAll(x => now - x.born >= x.p.startLifetime / Math.Max(0.0001f, m_SimulationSpeed)); }
        public int particleCount { get { Expire(); return m_Particles.Count; } }
        IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) { if (!s.m_Playing || s.m_Paused) { if (!s.m_Paused) s.m_StartedAt = s.Now; s.m_Playing = true; s.m_Paused = false; } } }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var s in Systems(withChildren)) { s.m_Playing = false; s.m_Paused = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) s.m_Particles.Clear(); } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var s in Systems(withChildren)) if (s.m_Playing) s.m_Paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var s in Systems(withChildren)) s.m_Particles.Clear(); }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { foreach (var s in Systems(withChildren)) { if (restart) s.m_Particles.Clear(); s.m_Playing = true; s.m_Paused = true; s.m_StartedAt = s.Now - t; } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return Systems(withChildren).Any(s => s.m_Playing || s.particleCount > 0); }
        public void Emit(int count)
        {
            Expire();
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
            {
                var pos = m_Space == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
                m_Particles.Add((new Particle { position = pos, velocity = transform.forward * m_StartSpeed.Evaluate(0f, Random.value), startLifetime = m_StartLifetime.Evaluate(0f, Random.value), remainingLifetime = m_StartLifetime.Evaluate(0f), startSize = m_StartSize.Evaluate(0f, Random.value), startColor = m_StartColor.Evaluate(Random.value), rotation = m_StartRotation.Evaluate(0f) }, Now));
            }
        }
        public void Emit(EmitParams emitParams, int count)
        {
            Emit(count);
            for (int i = Math.Max(0, m_Particles.Count - count); i < m_Particles.Count; i++)
            {
                var p = m_Particles[i].p;
                if (emitParams.m_Position.HasValue) p.position = emitParams.m_Position.Value;
                if (emitParams.m_Velocity.HasValue) p.velocity = emitParams.m_Velocity.Value;
                if (emitParams.m_Size.HasValue) p.startSize = emitParams.m_Size.Value;
                if (emitParams.m_Lifetime.HasValue) p.startLifetime = emitParams.m_Lifetime.Value;
                if (emitParams.m_Color.HasValue) p.startColor = emitParams.m_Color.Value;
                m_Particles[i] = (p, m_Particles[i].born);
            }
        }
        /// <summary>Copies the living particles, moved along their velocity for the time they have lived.</summary>
        public int GetParticles(Particle[] particles) { return GetParticles(particles, particles.Length, 0); }
        public int GetParticles(Particle[] particles, int size) { return GetParticles(particles, size, 0); }
        public int GetParticles(Particle[] particles, int size, int offset)
        {
            Expire();
            float now = Now; int n = 0;
            for (int i = offset; i < m_Particles.Count && n < size && n < particles.Length; i++, n++)
            {
                var (p, born) = m_Particles[i];
                float age = (now - born) * m_SimulationSpeed;
                p.position += p.velocity * age;
                p.remainingLifetime = Math.Max(0f, p.startLifetime - age);
                particles[n] = p;
            }
            return n;
        }
        public void SetParticles(Particle[] particles) { SetParticles(particles, particles.Length); }
        public void SetParticles(Particle[] particles, int size)
        {
            float now = Now;
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) { var p = particles[i]; if (p.remainingLifetime > 0) m_Particles.Add((p, now - (p.startLifetime - p.remainingLifetime))); }
        }
        internal override void OnAttached() { if (m_PlayOnAwake && gameObject.activeInHierarchy) Play(false); }
    }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Mesh mesh { get; set; }
        public float sortingFudge { get; set; }
        public Material trailMaterial { get; set; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
        public float colorTemperature { get; set; } = 6570f;
    }

    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public static class QualitySettings
    {
        /// <summary>
        /// The six level names are fixed here. Unity lists the quality levels defined in the
        /// project settings.
        /// </summary>
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level = 5;
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// The applyExpensiveChanges argument is ignored, and only the index is stored. An
        /// out-of-range index is clamped to 0 through 5. For example, 9 becomes 5.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        /// <summary>
        /// IncreaseLevel and DecreaseLevel ignore their argument. At the ends of the range they
        /// leave the level unchanged because of the clamp.
        /// </summary>
        public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(s_Level + 1); }
        public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(s_Level - 1); }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; } = 2f;
        public static int maxQueuedFrames { get; set; } = 2;
        public static float shadowDistance { get; set; } = 150f;
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        /// <summary>
        /// The color space is always Gamma here. Unity reports the color space set in the project
        /// settings.
        /// </summary>
        public static ColorSpace activeColorSpace { get { return ColorSpace.Gamma; } }
    }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static class ScreenCapture
    {
        public enum StereoScreenCaptureMode { LeftEye = 1, RightEye = 2, BothEyes = 3 }
        /// <summary>Nothing is rendered, so the picture is the cleared (black) screen; it is written as PNG at the next end of frame, under persistentDataPath when the path is relative.</summary>
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            int s = Math.Max(1, superSize);
            Engine.PostToMain(() => { var t = CaptureScreenshotAsTexture(s); File.WriteAllBytes(path, t.EncodeToPNG()); Object.DestroyImmediate(t); });
        }
        public static Texture2D CaptureScreenshotAsTexture() { return CaptureScreenshotAsTexture(1); }
        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            int s = Math.Max(1, superSize);
            var t = new Texture2D(Screen.width * s, Screen.height * s, TextureFormat.RGBA32, false);
            t.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 0, 255), t.width * t.height).ToArray());
            return t;
        }
    }

    public static class RectTransformUtility
    {
        // The screen point seen on the plane of the rect: through the camera, or straight for an overlay canvas (no camera).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float dist;
            float vdot = Vector3.Dot(ray.direction, plane.normal);
            if (Mathf.Approximately(vdot, 0f)) return false;
            dist = (-Vector3.Dot(ray.origin, plane.normal) - plane.distance) / vdot;
            worldPoint = ray.GetPoint(dist);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam, Vector4 offset)
        {
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local)) return false;
            var r = rect.rect; r.xMin -= offset.x; r.yMin -= offset.y; r.xMax += offset.z; r.yMax += offset.w;
            return r.Contains(local);
        }
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint); }
        /// <summary>
        /// The point is returned unchanged here. Unity snaps it to the pixel grid when the canvas
        /// is pixel perfect. PixelAdjustRect below likewise returns the rect as it is.
        /// </summary>
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4];
            bool any = false; var b = new Bounds();
            foreach (var rt in child.GetComponentsInChildren<RectTransform>(false))
            {
                rt.GetWorldCorners(corners);
                foreach (var c in corners) { var p = root.InverseTransformPoint(c); if (!any) { b = new Bounds(p, Vector3.zero); any = true; } else b.Encapsulate(p); }
            }
            return b;
        }
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) { return CalculateRelativeRectTransformBounds(trans, trans); }
        public static void FlipLayoutOnAxis(RectTransform rect, int axis, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive) foreach (Transform c in rect) if (c is RectTransform cr) FlipLayoutOnAxis(cr, axis, false, true);
            var pivot = rect.pivot; pivot[axis] = 1f - pivot[axis]; rect.pivot = pivot;
            if (keepPositioning) return;
            var ap = rect.anchoredPosition; ap[axis] = -ap[axis]; rect.anchoredPosition = ap;
            var amin = rect.anchorMin; var amax = rect.anchorMax; float t = amin[axis]; amin[axis] = 1f - amax[axis]; amax[axis] = 1f - t; rect.anchorMin = amin; rect.anchorMax = amax;
        }
        public static void FlipLayoutAxes(RectTransform rect, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive) foreach (Transform c in rect) if (c is RectTransform cr) FlipLayoutAxes(cr, false, true);
            Vector2 S(Vector2 v) { return new Vector2(v.y, v.x); }
            rect.pivot = S(rect.pivot); rect.sizeDelta = S(rect.sizeDelta);
            if (keepPositioning) return;
            rect.anchoredPosition = S(rect.anchoredPosition); rect.anchorMin = S(rect.anchorMin); rect.anchorMax = S(rect.anchorMax);
        }
    }

    public struct TextGenerationSettings
    {
        public Font font; public Color color; public int fontSize; public float lineSpacing; public bool richText; public float scaleFactor;
        public FontStyle fontStyle; public TextAnchor textAnchor; public bool alignByGeometry; public bool resizeTextForBestFit; public int resizeTextMinSize; public int resizeTextMaxSize;
        public bool updateBounds; public VerticalWrapMode verticalOverflow; public HorizontalWrapMode horizontalOverflow; public Vector2 generationExtents; public Vector2 pivot; public bool generateOutOfBounds;
    }
    public struct UILineInfo { public int startCharIdx; public int height; public float topY; public float leading; }
    public struct UICharInfo { public Vector2 cursorPos; public float charWidth; }

    /// <summary>Lays text out in lines with the font's measured character boxes (Font.GetCharacterInfo); it makes no glyph mesh.</summary>
    public sealed class TextGenerator
    {
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }
        public int characterCount { get { return m_Chars.Count; } }
        /// <summary>
        /// This count is the same as characterCount and includes the entries added for newlines.
        /// Unity counts only the characters that are actually visible.
        /// </summary>
        public int characterCountVisible { get { return m_Chars.Count; } }
        public int lineCount { get { return m_Lines.Count; } }
        public int fontSizeUsedForBestFit { get; private set; }
        public Rect rectExtents { get; private set; }
        public IList<UILineInfo> lines { get { return m_Lines; } }
        public IList<UICharInfo> characters { get { return m_Chars; } }
        /// <summary>
        /// The vertex list is always empty because no glyph mesh is built. Unity fills it with four
        /// vertices for each visible character.
        /// </summary>
        public IList<UIVertex> verts { get { return new UIVertex[0]; } }
        public UILineInfo[] GetLinesArray() { return m_Lines.ToArray(); }
        public UICharInfo[] GetCharactersArray() { return m_Chars.ToArray(); }
        public void Invalidate() { m_Lines.Clear(); m_Chars.Clear(); }
        static float Advance(char c, TextGenerationSettings s)
        {
            var font = s.font ?? new Font();
            font.GetCharacterInfo(c, out var info, Math.Max(1, s.fontSize), s.fontStyle);
            return info.advance;
        }
        public bool Populate(string str, TextGenerationSettings settings)
        {
            Invalidate();
            str = str ?? "";
            int size = Math.Max(1, settings.fontSize);
            // Best fit is not done: resizeTextForBestFit and the min and max sizes are ignored, so
            // the reported size is always the requested font size. The minimum is 1.
            fontSizeUsedForBestFit = size;
            float lineH = size * 1.15f * (settings.lineSpacing == 0 ? 1f : settings.lineSpacing);
            float maxW = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0 ? settings.generationExtents.x : float.MaxValue;
            float x = 0, widest = 0; int lineStart = 0; float y = 0;
            m_Lines.Add(new UILineInfo { startCharIdx = 0, height = (int)lineH, topY = 0 });
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c == '\n') { m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = 0 }); widest = Math.Max(widest, x); x = 0; y -= lineH; lineStart = i + 1; m_Lines.Add(new UILineInfo { startCharIdx = lineStart, height = (int)lineH, topY = y }); continue; }
                float a = Advance(c, settings);
                if (x + a > maxW && x > 0) { widest = Math.Max(widest, x); x = 0; y -= lineH; m_Lines.Add(new UILineInfo { startCharIdx = i, height = (int)lineH, topY = y }); }
                m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = a });
                x += a;
            }
            widest = Math.Max(widest, x);
            rectExtents = new Rect(0, y - lineH, widest, -y + lineH);
            return true;
        }
        /// <summary>
        /// The context object is ignored, and no error is ever reported. The result is the same as
        /// Populate.
        /// </summary>
        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context) { return Populate(str, settings); }
        public float GetPreferredWidth(string str, TextGenerationSettings settings) { var s = settings; s.horizontalOverflow = HorizontalWrapMode.Overflow; Populate(str, s); return rectExtents.width; }
        public float GetPreferredHeight(string str, TextGenerationSettings settings) { Populate(str, settings); return rectExtents.height; }
    }

    /// <summary>No asset bundle can be read here: loading one gives null.</summary>
    public class AssetBundle : Object
    {
        AssetBundle() { }
        public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return null; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { var r = new AssetBundleCreateRequest(); r.Finish(); return r; }
        public static AssetBundle LoadFromFile(string path) { return null; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest(); r.Finish(); return r; }
        public static AssetBundle[] GetAllLoadedAssetBundles() { return new AssetBundle[0]; }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
        public bool isStreamedSceneAssetBundle { get { return false; } }
        public bool Contains(string name) { return false; }
        public string[] GetAllAssetNames() { return new string[0]; }
        public string[] GetAllScenePaths() { return new string[0]; }
        public Object LoadAsset(string name) { return null; }
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public Object LoadAsset(string name, Type type) { return null; }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public AssetBundleRequest LoadAssetAsync(string name) { return Done(); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return Done(); }
        public AssetBundleRequest LoadAllAssetsAsync() { return Done(); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return Done(); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { return Done(); }
        static AssetBundleRequest Done() { var r = new AssetBundleRequest(); r.Finish(); return r; }
        /// <summary>
        /// The unloadAllLoadedObjects flag is ignored, and the bundle itself is destroyed.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { DestroyImmediate(this); }
    }
    public class AssetBundleRequest : ResourceRequest { public Object[] allAssets { get { return new Object[0]; } } }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get { return null; } } }
}

namespace UnityEngine
{
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    /// <summary>A sound: samples kept in memory (AudioClip.Create/SetData); nothing plays them.</summary>
    public sealed class AudioClip : Object
    {
        float[] m_Data = new float[0];
        AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0 || frequency <= 0 || lengthSamples < 0) throw new ArgumentException("Invalid AudioClip parameters");
            // The stream flag is ignored. The samples are always held in memory, and loadType
            // always reports DecompressOnLoad.
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
        }
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public AudioClipLoadType loadType { get { return AudioClipLoadType.DecompressOnLoad; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
        public bool GetData(float[] data, int offsetSamples) { int start = offsetSamples * channels; Array.Copy(m_Data, start, data, 0, Math.Min(data.Length, m_Data.Length - start)); return true; }
        public bool SetData(float[] data, int offsetSamples) { int start = offsetSamples * channels; Array.Copy(data, 0, m_Data, start, Math.Min(data.Length, m_Data.Length - start)); return true; }
    }

    /// <summary>No audio device here: a source keeps its clip and play state, and a non-looping clip finishes after its length of simulated time.</summary>
    public sealed class AudioSource : Behaviour
    {
        float m_StartedAt = -1f, m_PausedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying
        {
            get
            {
                if (m_StartedAt < 0f || m_PausedAt >= 0f || clip == null) return false;
                if (loop) return true;
                return (Time.time - m_StartedAt) * Math.Abs(pitch) < clip.length;
            }
        }
        public float time { get { if (m_StartedAt < 0f || clip == null || clip.length <= 0f) return 0f; float t = ((m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_StartedAt) * Math.Abs(pitch); return loop ? t % clip.length : Math.Min(t, clip.length); } set { m_StartedAt = Time.time - value / Math.Max(0.0001f, Math.Abs(pitch)); } }
        public void Play() { m_StartedAt = Time.time; m_PausedAt = -1f; }
        /// <summary>
        /// The delay is ignored, so playback starts at once. In Unity this overload delays the
        /// start by that many samples at 44.1 kHz.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { m_StartedAt = Time.time + delay; m_PausedAt = -1f; }
        /// <summary>
        /// Both PlayOneShot overloads do nothing here and leave the source's state untouched. Unity
        /// plays the clip once, layered over whatever the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_StartedAt = -1f; m_PausedAt = -1f; }
        public void Pause() { if (m_StartedAt >= 0f && m_PausedAt < 0f) m_PausedAt = Time.time; }
        public void UnPause() { if (m_PausedAt >= 0f) { m_StartedAt += Time.time - m_PausedAt; m_PausedAt = -1f; } }
        /// <summary>
        /// Both PlayClipAtPoint overloads do nothing here. Unity creates a temporary object at the
        /// position that plays the clip and then removes itself.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        /// <summary>
        /// The flag is only stored, and sources keep their play state and timing. In Unity, setting
        /// it pauses every source that does not have ignoreListenerPause set.
        /// </summary>
        public static bool pause { get; set; }
    }
}
