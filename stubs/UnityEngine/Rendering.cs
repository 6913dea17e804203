// Stand-in for UnityEngine (Unity engine): Camera (with its real projection math), Canvas, CanvasGroup, CanvasRenderer and the renderers; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    [Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }

    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases preWillRenderCanvases;
        public static event WillRenderCanvases willRenderCanvases;
        RenderMode m_RenderMode;

        internal override void OnAttached()
        {
            if (!(transform is RectTransform)) gameObject.ReplaceTransform(new RectTransform());
            FitScreen();
        }
        // A root canvas in a screen-space mode covers the screen, as in Unity.
        internal void FitScreen()
        {
            if (!isRootCanvas || m_RenderMode == RenderMode.WorldSpace) return;
            var rt = (RectTransform)transform;
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero; rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scaleFactor, Screen.height / scaleFactor);
            rt.anchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
            rt.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        }
        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; FitScreen(); } }
        public bool isRootCanvas { get { var p = transform.parent; return (object)p == null || p.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas { get { Canvas root = this; for (var t = transform.parent; (object)t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; } return root; } }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value <= 0 ? 1f : value; FitScreen(); } }
        float m_ScaleFactor = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool overrideSorting { get; set; }
        public bool overridePixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// This is fixed at 0 in this stub, while Unity reports the canvas's actual render order.
        /// </summary>
        public int renderOrder { get { return 0; } }
        public int targetDisplay { get; set; }
        public float normalizedSortingGridSize { get; set; } = 0.1f;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        /// <summary>
        /// This is fixed at 0 here, whereas Unity gives the value of the canvas's sorting layer.
        /// </summary>
        public int cachedSortingLayerValue { get { return 0; } }
        public static void ForceUpdateCanvases() { preWillRenderCanvases?.Invoke(); willRenderCanvases?.Invoke(); }
        public static Material GetDefaultCanvasMaterial() { return s_Default ?? (s_Default = new Material(Shader.Find("UI/Default"))); }
        public static Material GetETC1SupportedCanvasMaterial() { return GetDefaultCanvasMaterial(); }
        static Material s_Default;
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        float m_Alpha = 1f; bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
        // A change tells the scripts below (OnCanvasGroupChanged), as in Unity.
        void Changed() { Engine.Notify(gameObject, "OnCanvasGroupChanged", true); }
        public float alpha { get { return m_Alpha; } set { if (m_Alpha == value) return; m_Alpha = value; Changed(); } }
        public bool interactable { get { return m_Interactable; } set { if (m_Interactable == value) return; m_Interactable = value; Changed(); } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { if (m_BlocksRaycasts == value) return; m_BlocksRaycasts = value; Changed(); } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { if (m_IgnoreParentGroups == value) return; m_IgnoreParentGroups = value; Changed(); } }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        readonly List<Material> m_Materials = new List<Material>();
        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        /// <summary>
        /// This is always false in this stub; Unity reports whether the renderer moved.
        /// </summary>
        public bool hasMoved { get { return false; } }
        public bool hasPopInstruction { get; set; }
        public bool hasRectClipping { get; private set; }
        public int absoluteDepth { get { return -1; } }
        public int relativeDepth { get { return -1; } }
        public int materialCount { get { return m_Materials.Count; } set { while (m_Materials.Count < value) m_Materials.Add(null); while (m_Materials.Count > value) m_Materials.RemoveAt(m_Materials.Count - 1); } }
        public int popMaterialCount { get; set; }
        public Rect clippingRect { get; private set; }
        public Mesh mesh { get; private set; }
        public Texture texture { get; private set; }
        public Texture alphaTexture { get; private set; }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        public float GetInheritedAlpha()
        {
            float a = 1f;
            for (var t = transform; (object)t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled) { a *= g.alpha; if (g.ignoreParentGroups) break; }
            }
            return a;
        }
        public void SetMaterial(Material material, int index) { if (index >= m_Materials.Count) materialCount = index + 1; m_Materials[index] = material; }
        public void SetMaterial(Material material, Texture texture) { SetMaterial(material, 0); SetTexture(texture); }
        public Material GetMaterial() { return m_Materials.Count > 0 ? m_Materials[0] : null; }
        public Material GetMaterial(int index) { return index < m_Materials.Count ? m_Materials[index] : null; }
        /// <summary>
        /// The material is ignored in this stub, whereas Unity stores a pop material at that index.
        /// </summary>
        public void SetPopMaterial(Material material, int index) { }
        public void SetTexture(Texture texture) { this.texture = texture; }
        public void SetAlphaTexture(Texture texture) { alphaTexture = texture; }
        public void SetMesh(Mesh mesh) { this.mesh = mesh; }
        public void Clear() { mesh = null; texture = null; }
        public void EnableRectClipping(Rect rect) { hasRectClipping = true; clippingRect = rect; }
        public void DisableRectClipping() { hasRectClipping = false; }
        public Vector2 clippingSoftness { get; set; }
        /// <summary>
        /// These three stream helpers have empty bodies, so no list is filled or changed, unlike
        /// Unity, which converts between UIVertex lists and separate streams.
        /// </summary>
        public static void SplitUIVertexStreams(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector4> uv0S, List<Vector4> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indices) { }
        public static void CreateUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector4> uv0S, List<Vector4> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indices) { }
        public static void AddUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector4> uv0S, List<Vector4> uv1S, List<Vector3> normals, List<Vector4> tangents) { }
    }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position; public Vector3 normal; public Vector4 tangent; public Color32 color;
        public Vector4 uv0, uv1, uv2, uv3;
        public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1), color = new Color32(255, 255, 255, 255), uv0 = Vector4.zero, uv1 = Vector4.zero };
    }

    /// <summary>A camera with real view and projection math (WorldToScreenPoint...); it renders nothing.</summary>
    public sealed class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender, onPostRender;
        static readonly List<Camera> s_All = new List<Camera>();
        internal override void OnAttached() { s_All.Add(this); }
        internal override void OnEngineDestroy() { s_All.Remove(this); base.OnEngineDestroy(); }

        public static Camera main { get { s_All.RemoveAll(c => c.m_Destroyed); return s_All.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); } }
        public static Camera current { get; private set; }
        public static Camera[] allCameras { get { return s_All.Where(c => c.isActiveAndEnabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        public static int GetAllCameras(Camera[] cameras) { var all = allCameras; int n = Math.Min(all.Length, cameras.Length); Array.Copy(all, cameras, n); return n; }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public int targetDisplay { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect
        {
            get { float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
            set { float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }
        float m_Aspect = -1f;
        public float aspect { get { return m_Aspect > 0 ? m_Aspect : pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { m_Aspect = value; } }
        public void ResetAspect() { m_Aspect = -1f; }
        /// <summary>
        /// This is always zero here, while Unity reports how fast the camera moves.
        /// </summary>
        public Vector3 velocity { get { return Vector3.zero; } }
        public StereoTargetEyeMask stereoTargetEye { get; set; }

        Matrix4x4? m_Projection, m_WorldToCamera;
        public Matrix4x4 projectionMatrix
        {
            get { return m_Projection ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane)); }
            set { m_Projection = value; }
        }
        public void ResetProjectionMatrix() { m_Projection = null; }
        public Matrix4x4 worldToCameraMatrix
        {
            get { return m_WorldToCamera ?? Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
            set { m_WorldToCamera = value; }
        }
        public void ResetWorldToCameraMatrix() { m_WorldToCamera = null; }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w == 0 ? 1e-6f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.width == 0 ? 0 : (p.x - r.x) / r.width, r.height == 0 ? 0 : (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float nx = p.x * 2f - 1f, ny = p.y * 2f - 1f, d = p.z;
            Vector3 view;
            if (orthographic) view = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, -d);
            else { float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); view = new Vector3(nx * t * aspect * d, ny * t * d, -d); }
            return cameraToWorldMatrix.MultiplyPoint3x4(view);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            var near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
            return new Ray(orthographic ? near : transform.position, orthographic ? far - near : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
        /// <summary>
        /// Only the callbacks run and `current` is set for their duration, with nothing drawn,
        /// whereas Unity renders the camera's view.
        /// </summary>
        public void Render() { current = this; onPreCull?.Invoke(this); onPreRender?.Invoke(this); onPostRender?.Invoke(this); current = null; }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; rect = other.rect; targetTexture = other.targetTexture;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
        readonly Dictionary<Rendering.CameraEvent, List<Rendering.CommandBuffer>> m_Buffers = new Dictionary<Rendering.CameraEvent, List<Rendering.CommandBuffer>>();
        public void AddCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) { if (!m_Buffers.TryGetValue(evt, out var l)) m_Buffers[evt] = l = new List<Rendering.CommandBuffer>(); l.Add(buffer); }
        public void RemoveCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) { if (m_Buffers.TryGetValue(evt, out var l)) l.Remove(buffer); }
        public void RemoveCommandBuffers(Rendering.CameraEvent evt) { m_Buffers.Remove(evt); }
        public void RemoveAllCommandBuffers() { m_Buffers.Clear(); }
        public Rendering.CommandBuffer[] GetCommandBuffers(Rendering.CameraEvent evt) { return m_Buffers.TryGetValue(evt, out var l) ? l.ToArray() : new Rendering.CommandBuffer[0]; }
        public int commandBufferCount { get { return m_Buffers.Values.Sum(l => l.Count); } }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        MaterialPropertyBlock m_Block;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// This is true whenever the renderer is enabled and active, unlike Unity, where it is true
        /// only while some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int rendererPriority { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        /// <summary>
        /// The bounds have zero size at the transform's position, whereas Unity gives the
        /// world-space bounds of the rendered geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); } }
        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get { if (m_Materials.Length == 0 || m_Materials[0] == null) return null; if (!m_Owned) { m_Materials[0] = new Material(m_Materials[0]) { name = m_Materials[0].name + " (Instance)" }; m_Owned = true; } return m_Materials[0]; }
            set { sharedMaterial = value; m_Owned = false; }
        }
        bool m_Owned;
        /// <summary>
        /// Each read makes fresh copies that the renderer does not keep, unlike Unity, which
        /// assigns the copies to the renderer so later reads return the same instances.
        /// </summary>
        public Material[] materials { get { return m_Materials.Select(m => m == null ? null : new Material(m)).ToArray(); } set { sharedMaterials = value; } }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties == null ? null : new MaterialPropertyBlock(); m_Block?.CopyFrom(properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); if (m_Block != null) dest.CopyFrom(m_Block); }
        public bool HasPropertyBlock() { return m_Block != null; }
    }
    public sealed class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// This returns the assigned mesh itself, while Unity returns a copy of a shared mesh the
        /// first time `mesh` is read.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }
    public enum LineAlignment { View = 0, Local = 1, TransformZ = 1 }
    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        /// <summary>
        /// Here the array's length becomes the new position count, whereas Unity keeps
        /// `positionCount` and fills only that many positions.
        /// </summary>
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public LineAlignment alignment { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
    public enum StencilOp { Keep = 0, Zero = 1, Replace = 2, IncrementSaturate = 3, DecrementSaturate = 4, Invert = 5, IncrementWrap = 6, DecrementWrap = 7 }
    [Flags] public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
    public enum CullMode { Off = 0, Front = 1, Back = 2 }
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, PlayStation3 = 3, Null = 4, Xbox360 = 6, OpenGLES2 = 8, OpenGLES3 = 11, PlayStationVita = 12, PlayStation4 = 13, XboxOne = 14, PlayStationMobile = 15, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, N3DS = 19, Vulkan = 21, Switch = 22, XboxOneD3D12 = 23 }
    public enum CameraEvent { BeforeDepthTexture = 0, AfterDepthTexture = 1, BeforeDepthNormalsTexture = 2, AfterDepthNormalsTexture = 3, BeforeGBuffer = 4, AfterGBuffer = 5, BeforeLighting = 6, AfterLighting = 7, BeforeFinalPass = 8, AfterFinalPass = 9, BeforeForwardOpaque = 10, AfterForwardOpaque = 11, BeforeImageEffectsOpaque = 12, AfterImageEffectsOpaque = 13, BeforeSkybox = 14, AfterSkybox = 15, BeforeForwardAlpha = 16, AfterForwardAlpha = 17, BeforeImageEffects = 18, AfterImageEffects = 19, AfterEverything = 20, BeforeReflections = 21, AfterReflections = 22, BeforeHaloAndLensFlares = 23, AfterHaloAndLensFlares = 24 }
    public enum BuiltinRenderTextureType { None = 0, CurrentActive = 1, CameraTarget = 2 }

    public struct RenderTargetIdentifier
    {
        internal readonly int m_Id; internal readonly Texture m_Texture; internal readonly BuiltinRenderTextureType m_Type;
        public RenderTargetIdentifier(int nameID) { m_Id = nameID; m_Texture = null; m_Type = BuiltinRenderTextureType.None; }
        public RenderTargetIdentifier(Texture tex) { m_Id = 0; m_Texture = tex; m_Type = BuiltinRenderTextureType.None; }
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { m_Id = 0; m_Texture = null; m_Type = type; }
        public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
    }

    /// <summary>A list of drawing commands; nothing draws them here, so it only records how many were added.</summary>
    public class CommandBuffer : IDisposable
    {
        public string name { get; set; }
        /// <summary>
        /// This is only 16 bytes per recorded command, not the size Unity reports for the buffer's
        /// real contents.
        /// </summary>
        public int sizeInBytes { get { return m_Count * 16; } }
        int m_Count;
        public void Clear() { m_Count = 0; }
        public void Release() { Clear(); }
        public void Dispose() { Release(); }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { m_Count++; }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { m_Count++; }
        public void Blit(Texture source, RenderTargetIdentifier dest) { m_Count++; }
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat) { m_Count++; }
        public void GetTemporaryRT(int nameID, int width, int height) { m_Count++; }
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) { m_Count++; }
        public void ReleaseTemporaryRT(int nameID) { m_Count++; }
        public void SetRenderTarget(RenderTargetIdentifier rt) { m_Count++; }
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) { m_Count++; }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) { m_Count++; }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass) { m_Count++; }
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass, MaterialPropertyBlock properties) { m_Count++; }
        public void DrawRenderer(Renderer renderer, Material material) { m_Count++; }
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) { m_Count++; }
        public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) { m_Count++; }
        public void SetGlobalFloat(string name, float value) { m_Count++; }
        public void SetGlobalFloat(int nameID, float value) { m_Count++; }
        public void SetGlobalInt(int nameID, int value) { m_Count++; }
        public void SetGlobalColor(int nameID, Color value) { m_Count++; }
        public void SetGlobalVector(string name, Vector4 value) { m_Count++; }
    }
}
