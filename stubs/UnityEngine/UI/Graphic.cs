// Stand-in for UnityEngine.UI (Unity UI package): Graphic, MaskableGraphic, ICanvasElement and CanvasUpdateRegistry (rebuilds run once per frame).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }
    public interface IMaskable { void RecalculateMasking(); }
    public interface IClippable { GameObject gameObject { get; } void RecalculateClipping(); RectTransform rectTransform { get; } void Cull(Rect clipRect, bool validRect); void SetClipRect(Rect value, bool validRect); }

    // Queues layout and graphic rebuilds and runs them once per frame, as the canvas does before rendering.
    public class CanvasUpdateRegistry
    {
        private static CanvasUpdateRegistry s_Instance;
        private readonly List<ICanvasElement> m_LayoutRebuildQueue = new List<ICanvasElement>();
        private readonly List<ICanvasElement> m_GraphicRebuildQueue = new List<ICanvasElement>();
        private bool m_PerformingLayoutUpdate, m_PerformingGraphicUpdate;

        // Runs every frame, and whenever Canvas.ForceUpdateCanvases raises willRenderCanvases.
        protected CanvasUpdateRegistry() { Engine.FrameUpdated += PerformUpdate; Canvas.willRenderCanvases += PerformUpdate; }
        public static CanvasUpdateRegistry instance { get { return s_Instance ?? (s_Instance = new CanvasUpdateRegistry()); } }

        private static bool ObjectValidForUpdate(ICanvasElement element)
        {
            if (element == null) return false;
            var unityObject = element as Object;
            return (object)unityObject == null || unityObject != null;
        }

        private void PerformUpdate()
        {
            if (m_PerformingLayoutUpdate || m_PerformingGraphicUpdate) return;
            m_PerformingLayoutUpdate = true;
            try
            {
                var layout = new List<ICanvasElement>(m_LayoutRebuildQueue);
                m_LayoutRebuildQueue.Clear();
                layout.RemoveAll(e => !ObjectValidForUpdate(e) || e.IsDestroyed());
                layout.Sort((a, b) => ParentCount(a.transform).CompareTo(ParentCount(b.transform)));
                for (int i = 0; i <= (int)CanvasUpdate.PostLayout; i++)
                    foreach (var element in layout)
                        try { element.Rebuild((CanvasUpdate)i); } catch (Exception e) { Debug.LogException(e); }
                foreach (var element in layout) element.LayoutComplete();
            }
            finally { m_PerformingLayoutUpdate = false; }

            // Between the layout and graphic passes, Unity runs ClipperRegistry.instance.Cull() so
            // that RectMask2D clipping and culling are applied before graphics rebuild; this stub
            // has no such step, so clip rects change only when the clippers are called directly.
            m_PerformingGraphicUpdate = true;
            try
            {
                var graphics = new List<ICanvasElement>(m_GraphicRebuildQueue);
                m_GraphicRebuildQueue.Clear();
                graphics.RemoveAll(e => !ObjectValidForUpdate(e) || e.IsDestroyed());
                for (int i = (int)CanvasUpdate.PreRender; i < (int)CanvasUpdate.MaxUpdateValue; i++)
                    foreach (var element in graphics)
                        try { element.Rebuild((CanvasUpdate)i); } catch (Exception e) { Debug.LogException(e); }
                foreach (var element in graphics) element.GraphicUpdateComplete();
            }
            finally { m_PerformingGraphicUpdate = false; }
        }

        private static int ParentCount(Transform child)
        {
            if (child == null) return 0;
            int count = 0;
            for (var parent = child.parent; parent != null; parent = parent.parent) count++;
            return count;
        }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { TryRegisterCanvasElementForLayoutRebuild(element); }
        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (instance.m_LayoutRebuildQueue.Contains(element)) return false;
            instance.m_LayoutRebuildQueue.Add(element); return true;
        }
        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { TryRegisterCanvasElementForGraphicRebuild(element); }
        public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            // When a graphic rebuild is already running, this stub returns false silently, while
            // Unity also logs an error that adding an element inside the graphic rebuild loop is
            // not supported.
            if (instance.m_PerformingGraphicUpdate || instance.m_GraphicRebuildQueue.Contains(element)) return false;
            instance.m_GraphicRebuildQueue.Add(element); return true;
        }
        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            instance.m_LayoutRebuildQueue.Remove(element);
            instance.m_GraphicRebuildQueue.Remove(element);
        }
        public static bool IsRebuildingLayout() { return instance.m_PerformingLayoutUpdate; }
        public static bool IsRebuildingGraphics() { return instance.m_PerformingGraphicUpdate; }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [ExecuteInEditMode]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        protected static Material s_DefaultUI;
        protected static Texture2D s_WhiteTexture;

        public static Material defaultGraphicMaterial { get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default"))); } }

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Vector4 m_RaycastPadding;

        [NonSerialized] private RectTransform m_RectTransform;
        [NonSerialized] private CanvasRenderer m_CanvasRenderer;
        [NonSerialized] private Canvas m_Canvas;
        [NonSerialized] private bool m_VertsDirty;
        [NonSerialized] private bool m_MaterialDirty;
        [NonSerialized] protected UnityAction m_OnDirtyLayoutCallback;
        [NonSerialized] protected UnityAction m_OnDirtyVertsCallback;
        [NonSerialized] protected UnityAction m_OnDirtyMaterialCallback;
        [NonSerialized] private static VertexHelper s_VertexHelper;
        [NonSerialized] private ColorTween m_ColorTween;

        // The vertices of the last rebuild; the stand-in has no renderer to hand them to.
        [NonSerialized] internal List<UIVertex> m_LastVertices = new List<UIVertex>();

        protected Graphic() { useLegacyMeshGeneration = true; }

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        /// <summary>
        /// In this stub the setter only stores the flag; Unity also unregisters or registers the
        /// graphic with GraphicRegistry for its canvas, which is what GraphicRaycaster reads. This
        /// stub keeps no such registry.
        /// </summary>
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public Vector4 raycastPadding { get { return m_RaycastPadding; } set { m_RaycastPadding = value; } }
        protected bool useLegacyMeshGeneration { get; set; }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }

        public virtual void SetLayoutDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            if (m_OnDirtyLayoutCallback != null) m_OnDirtyLayoutCallback();
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyVertsCallback != null) m_OnDirtyVertsCallback();
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive()) return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyMaterialCallback != null) m_OnDirtyMaterialCallback();
        }

        /// <summary>
        /// Unity marks the layout dirty here only when CanvasUpdateRegistry.IsRebuildingLayout() is
        /// false, and otherwise sets just the vertices dirty. This stub always marks both, even
        /// during a layout pass.
        /// </summary>
        protected override void OnRectTransformDimensionsChange() { if (gameObject.activeInHierarchy) { SetVerticesDirty(); SetLayoutDirty(); } }
        protected override void OnBeforeTransformParentChanged() { LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); m_Canvas = null; if (!IsActive()) return; SetAllDirty(); }
        protected override void OnCanvasHierarchyChanged() { m_Canvas = null; }

        // Draw order among the graphics of the root canvas: later in the hierarchy is drawn on top.
        public int depth
        {
            get
            {
                // Unity returns canvasRenderer.absoluteDepth instead, which stays -1 until the
                // canvas has drawn the graphic. This stub counts the graphic's position among the
                // root canvas's graphics.
                var c = canvas;
                if (c == null || !isActiveAndEnabled) return -1;
                var root = c.rootCanvas != null ? c.rootCanvas : c;
                int index = 0;
                foreach (var g in root.GetComponentsInChildren<Graphic>())
                {
                    if (g == this) return index;
                    index++;
                }
                return -1;
            }
        }

        public RectTransform rectTransform { get { if ((object)m_RectTransform == null) m_RectTransform = GetComponent<RectTransform>(); return m_RectTransform; } }

        public Canvas canvas
        {
            get
            {
                if (m_Canvas == null)
                {
                    m_Canvas = null;
                    foreach (var c in GetComponentsInParent<Canvas>())
                        if (c.isActiveAndEnabled) { m_Canvas = c; break; }
                }
                return m_Canvas;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }

        public virtual Material materialForRendering
        {
            get
            {
                var currentMat = material;
                foreach (var component in GetComponents<Component>())
                {
                    var modifier = component as IMaterialModifier;
                    var behaviour = component as Behaviour;
                    if (modifier == null || ((object)behaviour != null && !behaviour.isActiveAndEnabled)) continue;
                    currentMat = modifier.GetModifiedMaterial(currentMat);
                }
                return currentMat;
            }
        }

        public virtual Texture mainTexture
        {
            get
            {
                if (s_WhiteTexture == null)
                {
                    s_WhiteTexture = new Texture2D(4, 4);
                    var white = new Color32[16];
                    for (int i = 0; i < white.Length; i++) white[i] = new Color32(255, 255, 255, 255);
                    s_WhiteTexture.SetPixels32(white);
                    s_WhiteTexture.Apply();
                }
                return s_WhiteTexture;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = null;
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            // Unity's OnDisable also unregisters the graphic from GraphicRegistry and calls
            // canvasRenderer.Clear(). In this stub, the renderer keeps its material and texture
            // after the graphic is disabled.
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnDestroy() { if (m_ColorTween != null) m_ColorTween.Stop(); base.OnDestroy(); }

        public virtual void Rebuild(CanvasUpdate update)
        {
            // Unity returns at once when canvasRenderer is null or canvasRenderer.cull is set, so
            // culled graphics keep their dirty flags. This stub rebuilds culled graphics as well.
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { UpdateGeometry(); m_VertsDirty = false; }
            if (m_MaterialDirty) { UpdateMaterial(); m_MaterialDirty = false; }
        }

        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        protected virtual void UpdateMaterial()
        {
            if (!IsActive()) return;
            canvasRenderer.materialCount = 1;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }

        // Builds the mesh as Unity does: OnPopulateMesh, then every active IMeshModifier on the object.
        protected virtual void UpdateGeometry()
        {
            var vh = s_VertexHelper ?? (s_VertexHelper = new VertexHelper());
            if (rectTransform != null && rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0) OnPopulateMesh(vh);
            else vh.Clear();
            foreach (var component in GetComponents<Component>())
            {
                var modifier = component as IMeshModifier;
                var behaviour = component as Behaviour;
                if (modifier == null || ((object)behaviour != null && !behaviour.isActiveAndEnabled)) continue;
                modifier.ModifyMesh(vh);
            }
            m_LastVertices.Clear();
            vh.GetUIVertexStream(m_LastVertices);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnDidApplyAnimationProperties() { SetAllDirty(); }

        public virtual void SetNativeSize() { }

        // True when no raycast filter (CanvasGroup, Mask, Image alpha test...) up the hierarchy rejects the point.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            var t = transform;
            bool ignoreParentGroups = false, continueTraversal = true;
            while (t != null)
            {
                foreach (var component in t.GetComponents<Component>())
                {
                    var canvasComponent = component as Canvas;
                    if (canvasComponent != null && canvasComponent.overrideSorting) continueTraversal = false;
                    var filter = component as ICanvasRaycastFilter;
                    if (filter == null) continue;
                    bool raycastValid = true;
                    var group = component as CanvasGroup;
                    if (group != null)
                    {
                        if (!group.enabled) continue;
                        if (!ignoreParentGroups && group.ignoreParentGroups) { ignoreParentGroups = true; raycastValid = filter.IsRaycastLocationValid(sp, eventCamera); }
                        else if (!ignoreParentGroups) raycastValid = filter.IsRaycastLocationValid(sp, eventCamera);
                    }
                    else
                    {
                        var behaviour = component as Behaviour;
                        if ((object)behaviour != null && !behaviour.isActiveAndEnabled) continue;
                        raycastValid = filter.IsRaycastLocationValid(sp, eventCamera);
                    }
                    if (!raycastValid) return false;
                }
                t = continueTraversal ? t.parent : null;
            }
            return true;
        }

        public Vector2 PixelAdjustPoint(Vector2 point)
        {
            var c = canvas;
            if (c == null || c.renderMode == RenderMode.WorldSpace || c.scaleFactor == 0.0f || !c.pixelPerfect) return point;
            return RectTransformUtility.PixelAdjustPoint(point, transform, c);
        }

        public Rect GetPixelAdjustedRect()
        {
            var c = canvas;
            if (c == null || c.renderMode == RenderMode.WorldSpace || c.scaleFactor == 0.0f || !c.pixelPerfect) return rectTransform.rect;
            return RectTransformUtility.PixelAdjustRect(rectTransform, c);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }

        // Fades the renderer's tint (not color) over the given time, as Unity does for Selectable transitions.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (canvasRenderer == null || (!useRGB && !useAlpha)) return;
            Color currentColor = canvasRenderer.GetColor();
            if (currentColor.Equals(targetColor)) { if (m_ColorTween != null) m_ColorTween.Stop(); return; }
            if (!useRGB) targetColor = new Color(currentColor.r, currentColor.g, currentColor.b, targetColor.a);
            if (!useAlpha) targetColor = new Color(targetColor.r, targetColor.g, targetColor.b, currentColor.a);
            if (m_ColorTween != null) m_ColorTween.Stop();
            if (duration <= 0f) { canvasRenderer.SetColor(targetColor); return; }
            var cr = canvasRenderer;
            // Unity runs the fade through a TweenRunner coroutine, which jumps straight to the
            // target colour when the object is inactive in the hierarchy. This stub's tween keeps
            // ticking on the frame event whatever the object's active state.
            m_ColorTween = new ColorTween(currentColor, targetColor, duration, ignoreTimeScale, c => { if (cr != null) cr.SetColor(c); });
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false); }

        public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }
        public void RegisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback += action; }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback -= action; }
        public virtual void OnCullingChanged() { if (!canvasRenderer.cull) SetVerticesDirty(); }
    }

    // Runs a colour fade frame by frame on the engine's frame event.
    internal sealed class ColorTween
    {
        private readonly Color m_From, m_To;
        private readonly float m_Duration;
        private readonly bool m_IgnoreTimeScale;
        private readonly Action<Color> m_Apply;
        private float m_Elapsed;

        public ColorTween(Color from, Color to, float duration, bool ignoreTimeScale, Action<Color> apply)
        {
            m_From = from; m_To = to; m_Duration = duration; m_IgnoreTimeScale = ignoreTimeScale; m_Apply = apply;
            Engine.FrameUpdated += Tick;
        }

        private void Tick()
        {
            m_Elapsed += m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Mathf.Clamp01(m_Elapsed / m_Duration);
            try { m_Apply(Color.Lerp(m_From, m_To, t)); }
            catch (Exception e) { Stop(); Debug.LogException(e); return; }
            if (t >= 1f) Stop();
        }

        public void Stop() { Engine.FrameUpdated -= Tick; }
    }

    public abstract class MaskableGraphic : Graphic, IClippable, IMaskable, IMaterialModifier
    {
        [NonSerialized] protected bool m_ShouldRecalculateStencil = true;
        [NonSerialized] protected Material m_MaskMaterial;
        [NonSerialized] protected int m_StencilValue;
        [NonSerialized] private RectMask2D m_ParentMask;
        [SerializeField] private bool m_Maskable = true;
        [NonSerialized] private bool m_Culled;
        [NonSerialized] private Rect m_ClipRect;
        [NonSerialized] private bool m_ClipValid;

        [Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }
        [SerializeField] private CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
        public CullStateChangedEvent onCullStateChanged { get { return m_OnCullStateChanged; } set { m_OnCullStateChanged = value; } }

        public bool maskable { get { return m_Maskable; } set { if (value == m_Maskable) return; m_Maskable = value; m_ShouldRecalculateStencil = true; SetMaterialDirty(); } }

        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            if (m_ShouldRecalculateStencil)
            {
                m_StencilValue = 0;
                if (maskable)
                    for (var t = transform.parent; t != null; t = t.parent)
                    {
                        var mask = t.GetComponent<Mask>();
                        if (mask != null && mask.MaskEnabled()) m_StencilValue++;
                    }
                m_ShouldRecalculateStencil = false;
            }
            // Unity finds the stencil depth through MaskUtilities, stopping at the root
            // sort-override canvas. When that depth is above zero, it returns a stencil material
            // from StencilMaterial.Add. This stub only counts the enabled Masks above the graphic
            // and always returns baseMaterial unchanged, so masking never alters the material.
            return baseMaterial;
        }

        public virtual void Cull(Rect clipRect, bool validRect)
        {
            bool cull = !validRect || !clipRect.Overlaps(rootCanvasRect, true);
            if (m_Culled == cull) return;
            m_Culled = cull;
            canvasRenderer.cull = cull;
            m_OnCullStateChanged.Invoke(cull);
            OnCullingChanged();
        }

        public virtual void SetClipRect(Rect clipRect, bool validRect) { m_ClipRect = clipRect; m_ClipValid = validRect; if (validRect) canvasRenderer.EnableRectClipping(clipRect); else canvasRenderer.DisableRectClipping(); }

        private Rect rootCanvasRect
        {
            get
            {
                var corners = new Vector3[4];
                rectTransform.GetWorldCorners(corners);
                var c = canvas;
                if (c != null)
                {
                    var root = c.rootCanvas != null ? c.rootCanvas : c;
                    for (int i = 0; i < 4; ++i) corners[i] = root.transform.InverseTransformPoint(corners[i]);
                }
                return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
            }
        }

        protected override void OnEnable() { base.OnEnable(); m_ShouldRecalculateStencil = true; UpdateClipParent(); SetMaterialDirty(); }
        protected override void OnDisable() { base.OnDisable(); m_ShouldRecalculateStencil = true; SetMaterialDirty(); UpdateClipParent(); }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); if (!isActiveAndEnabled) return; m_ShouldRecalculateStencil = true; UpdateClipParent(); SetMaterialDirty(); }
        protected override void OnCanvasHierarchyChanged() { base.OnCanvasHierarchyChanged(); if (!isActiveAndEnabled) return; m_ShouldRecalculateStencil = true; UpdateClipParent(); SetMaterialDirty(); }

        private void UpdateClipParent()
        {
            RectMask2D newParent = null;
            if (maskable && IsActive())
                for (var t = transform.parent; t != null && newParent == null; t = t.parent)
                {
                    var m = t.GetComponent<RectMask2D>();
                    if (m != null && m.isActiveAndEnabled) newParent = m;
                }
            if (m_ParentMask != null && (newParent != m_ParentMask || !IsActive())) { m_ParentMask.RemoveClippable(this); UpdateCull(false); }
            if (newParent != null && newParent.IsActive()) newParent.AddClippable(this);
            m_ParentMask = newParent;
        }

        private void UpdateCull(bool cull) { if (canvasRenderer.cull != cull) { canvasRenderer.cull = cull; m_Culled = cull; m_OnCullStateChanged.Invoke(cull); OnCullingChanged(); } }

        public virtual void RecalculateClipping() { UpdateClipParent(); }
        public virtual void RecalculateMasking() { m_ShouldRecalculateStencil = true; SetMaterialDirty(); }
    }
}
