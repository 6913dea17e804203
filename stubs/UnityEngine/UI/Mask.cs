// Stand-in for UnityEngine.UI (Unity UI package): Mask, RectMask2D, GraphicRaycaster and CanvasScaler.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Mask", 13)]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class Mask : UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
    {
        [NonSerialized] private RectTransform m_RectTransform;
        [SerializeField] private bool m_ShowMaskGraphic = true;
        [NonSerialized] private Graphic m_Graphic;

        protected Mask() { }

        public RectTransform rectTransform { get { return m_RectTransform ?? (m_RectTransform = GetComponent<RectTransform>()); } }
        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { if (m_ShowMaskGraphic == value) return; m_ShowMaskGraphic = value; if (graphic != null) graphic.SetMaterialDirty(); } }
        public Graphic graphic { get { return m_Graphic ?? (m_Graphic = GetComponent<Graphic>()); } }

        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }

        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetMaterialDirty(); NotifyChildren(); }
        protected override void OnDisable() { base.OnDisable(); if (graphic != null) graphic.SetMaterialDirty(); NotifyChildren(); }

        private void NotifyChildren()
        {
            foreach (var m in GetComponentsInChildren<MaskableGraphic>()) if (m != null && m.gameObject != gameObject) m.RecalculateMasking();
        }

        // Points outside the mask's rect are not valid for the graphics under it.
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        /// <summary>
        /// Returns the material unchanged, so this stub writes no stencil and showMaskGraphic
        /// changes nothing visible; Unity's Mask, while MaskEnabled, substitutes a stencil
        /// material, with color writes off when showMaskGraphic is false.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
    }

    [AddComponentMenu("UI/Rect Mask 2D", 13)]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour, IClipper, ICanvasRaycastFilter
    {
        [NonSerialized] private readonly HashSet<IClippable> m_ClipTargets = new HashSet<IClippable>();
        [NonSerialized] private RectTransform m_RectTransform;
        [SerializeField] private Vector4 m_Padding;
        [SerializeField] private Vector2Int m_Softness;
        private readonly Vector3[] m_Corners = new Vector3[4];

        protected RectMask2D() { }

        public Vector4 padding { get { return m_Padding; } set { m_Padding = value; PerformClipping(); } }
        /// <summary>
        /// Stored as given; Unity clamps each component to at least zero and applies softness to
        /// the clipped graphics, which this stub never does.
        /// </summary>
        public Vector2Int softness { get { return m_Softness; } set { m_Softness = value; } }
        public RectTransform rectTransform { get { return m_RectTransform ?? (m_RectTransform = GetComponent<RectTransform>()); } }

        // The mask's rect (less padding) in the space of its root canvas.
        public Rect canvasRect
        {
            get
            {
                rectTransform.GetWorldCorners(m_Corners);
                Canvas c = GetComponentInParent<Canvas>();
                if (c != null)
                {
                    var root = c.rootCanvas != null ? c.rootCanvas : c;
                    for (int i = 0; i < 4; ++i) m_Corners[i] = root.transform.InverseTransformPoint(m_Corners[i]);
                }
                float xMin = Mathf.Min(m_Corners[0].x, m_Corners[2].x) + m_Padding.x, yMin = Mathf.Min(m_Corners[0].y, m_Corners[2].y) + m_Padding.y;
                float xMax = Mathf.Max(m_Corners[0].x, m_Corners[2].x) - m_Padding.z, yMax = Mathf.Max(m_Corners[0].y, m_Corners[2].y) - m_Padding.w;
                return new Rect(xMin, yMin, Mathf.Max(0, xMax - xMin), Mathf.Max(0, yMax - yMin));
            }
        }

        protected override void OnEnable() { base.OnEnable(); foreach (var g in GetComponentsInChildren<MaskableGraphic>()) g.RecalculateClipping(); }
        protected override void OnDisable()
        {
            base.OnDisable();
            foreach (var target in new List<IClippable>(m_ClipTargets)) { target.SetClipRect(new Rect(), false); target.Cull(new Rect(), true); }
            m_ClipTargets.Clear();
            foreach (var g in GetComponentsInChildren<MaskableGraphic>()) g.RecalculateClipping();
        }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        /// <summary>
        /// This stub never registers with ClipperRegistry, which in Unity reruns PerformClipping
        /// each canvas update, and clips to this mask's rect alone rather than intersecting it with
        /// the rects of enclosing RectMask2D components.
        /// </summary>
        public virtual void PerformClipping()
        {
            var clipRect = canvasRect;
            foreach (var target in m_ClipTargets) { target.SetClipRect(clipRect, true); target.Cull(clipRect, true); }
        }

        public void AddClippable(IClippable clippable) { if (clippable == null) return; if (m_ClipTargets.Add(clippable)) { clippable.SetClipRect(canvasRect, true); clippable.Cull(canvasRect, true); } }
        public void RemoveClippable(IClippable clippable) { if (clippable == null) return; clippable.SetClipRect(new Rect(), false); m_ClipTargets.Remove(clippable); }

        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); PerformClipping(); }
        protected override void OnCanvasHierarchyChanged() { base.OnCanvasHierarchyChanged(); PerformClipping(); }
    }

    public interface IClipper { void PerformClipping(); }

    [AddComponentMenu("Event/Graphic Raycaster")]
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        [SerializeField] private bool m_IgnoreReversedGraphics = true;
        [SerializeField] private BlockingObjects m_BlockingObjects = BlockingObjects.None;
        [SerializeField] protected LayerMask m_BlockingMask = -1;
        private Canvas m_Canvas;

        protected GraphicRaycaster() { }

        public override int sortOrderPriority { get { return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority; } }
        public override int renderOrderPriority { get { return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.renderOrder : base.renderOrderPriority; } }
        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
        private Canvas canvas { get { if (m_Canvas != null) return m_Canvas; m_Canvas = GetComponent<Canvas>(); return m_Canvas; } }

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        // The graphics of this canvas under the pointer, topmost first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // The blocking settings are never read here, so physics objects never block a hit;
            // Unity raycasts 2D or 3D physics as configured and drops graphics behind the nearest
            // hit.
            if (canvas == null) return;
            var currentEventCamera = eventCamera;
            Vector2 pointerPosition = eventData.position;
            var found = new List<Graphic>();
            foreach (var graphic in canvas.GetComponentsInChildren<Graphic>())
            {
                if (!graphic.raycastTarget || !graphic.isActiveAndEnabled || graphic.canvasRenderer.cull) continue;
                if (graphic.canvas != canvas) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, currentEventCamera)) continue;
                if (currentEventCamera != null && currentEventCamera.WorldToScreenPoint(graphic.rectTransform.position).z > currentEventCamera.farClipPlane) continue;
                if (graphic.Raycast(pointerPosition, currentEventCamera)) found.Add(graphic);
            }
            var depths = new Dictionary<Graphic, int>();
            foreach (var g in found) depths[g] = g.depth;
            found.Sort((g1, g2) => depths[g2].CompareTo(depths[g1]));
            foreach (var go in found)
            {
                bool appendGraphic = true;
                if (ignoreReversedGraphics)
                {
                    var dir = currentEventCamera == null ? Vector3.forward : currentEventCamera.transform.rotation * Vector3.forward;
                    appendGraphic = Vector3.Dot(go.transform.rotation * Vector3.forward, dir) > 0;
                }
                if (!appendGraphic) continue;
                float distance = 0;
                // Straight-line camera distance, keeping graphics behind the camera; Unity
                // measures along the pointer ray to the graphic's plane and skips negative
                // distances.
                if (currentEventCamera != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay)
                    distance = Vector3.Distance(currentEventCamera.transform.position, go.transform.position);
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = go.gameObject, module = this, distance = distance, screenPosition = pointerPosition, index = resultAppendList.Count,
                    depth = depths[go], sortingLayer = canvas.sortingLayerID, sortingOrder = canvas.sortingOrder,
                    worldPosition = go.transform.position, worldNormal = -(go.transform.rotation * Vector3.forward)
                });
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    [AddComponentMenu("Layout/Canvas Scaler", 101)]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100;
        [SerializeField] protected float m_ScaleFactor = 1;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [Range(0, 1)] [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
        [SerializeField] protected float m_FallbackScreenDPI = 96;
        [SerializeField] protected float m_DefaultSpriteDPI = 96;
        [SerializeField] protected float m_DynamicPixelsPerUnit = 1;
        private Canvas m_Canvas;

        protected CanvasScaler() { }

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }
        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1, value); } }
        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }

        /// <summary>
        /// With no OnDisable here, disabling leaves the last scale on the canvas; Unity resets the
        /// scale factor to 1 and reference pixels per unit to 100.
        /// </summary>
        protected override void OnEnable() { base.OnEnable(); m_Canvas = GetComponent<Canvas>(); Handle(); }
        protected virtual void Update() { Handle(); }

        protected virtual void Handle()
        {
            if (m_Canvas == null || !m_Canvas.isRootCanvas) return;
            // Unity gives a world-space canvas a scale factor of dynamicPixelsPerUnit and copies
            // referencePixelsPerUnit; this stub sets 1 and copies nothing, leaving
            // dynamicPixelsPerUnit unused.
            if (m_Canvas.renderMode == RenderMode.WorldSpace) { m_Canvas.scaleFactor = 1; return; }
            switch (m_UiScaleMode)
            {
                case ScaleMode.ConstantPixelSize: m_Canvas.scaleFactor = m_ScaleFactor; break;
                case ScaleMode.ScaleWithScreenSize: HandleScaleWithScreenSize(); break;
                case ScaleMode.ConstantPhysicalSize:
                {
                    float currentDpi = Screen.dpi;
                    float dpi = currentDpi == 0 ? m_FallbackScreenDPI : currentDpi;
                    float targetDPI = m_PhysicalUnit == Unit.Centimeters ? 2.54f : m_PhysicalUnit == Unit.Millimeters ? 25.4f : m_PhysicalUnit == Unit.Inches ? 1 : m_PhysicalUnit == Unit.Points ? 72 : 6;
                    // Unity also sets reference pixels per unit to referencePixelsPerUnit times
                    // targetDPI divided by defaultSpriteDPI here; this stub copies
                    // referencePixelsPerUnit unchanged below, so defaultSpriteDPI goes unused.
                    m_Canvas.scaleFactor = dpi / targetDPI;
                    break;
                }
            }
            m_Canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
        }

        // Scale so the reference resolution maps onto the screen, matching width, height or a log-blend of both.
        protected virtual void HandleScaleWithScreenSize()
        {
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            float scale = 0;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.MatchWidthOrHeight:
                {
                    float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, 2);
                    float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, 2);
                    scale = Mathf.Pow(2, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
                    break;
                }
                case ScreenMatchMode.Expand: scale = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y); break;
                case ScreenMatchMode.Shrink: scale = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y); break;
            }
            if (scale > 0 && !float.IsNaN(scale)) m_Canvas.scaleFactor = scale;
        }
    }
}
