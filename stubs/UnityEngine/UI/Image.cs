// Stand-in for UnityEngine.UI (Unity UI package): Image and RawImage.
using System;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Image", 11)]
    public class Image : MaskableGraphic, ISerializationCallbackReceiver, ILayoutElement, ICanvasRaycastFilter
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
        public enum Origin180 { Bottom, Left, Top, Right }
        public enum Origin360 { Bottom, Right, Top, Left }

        protected static Material s_ETC1DefaultUI;

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [Range(0, 1)] [SerializeField] private float m_FillAmount = 1.0f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private bool m_UseSpriteMesh;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1.0f;
        private float m_AlphaHitTestMinimumThreshold;

        protected Image() { useLegacyMeshGeneration = false; }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }
        /// <summary>
        /// Empty in this stub. Unity's version stops the Image from skipping layout and material
        /// updates when its sprite changes.
        /// </summary>
        public void DisableSpriteOptimizations() { }
        public Sprite overrideSprite { get { return activeSprite; } set { if (m_OverrideSprite == value) return; m_OverrideSprite = value; SetAllDirty(); } }
        private Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } }

        public Type type { get { return m_Type; } set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { if (m_PreserveAspect == value) return; m_PreserveAspect = value; SetVerticesDirty(); } }
        public bool fillCenter { get { return m_FillCenter; } set { if (m_FillCenter == value) return; m_FillCenter = value; SetVerticesDirty(); } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { if (m_FillMethod == value) return; m_FillMethod = value; SetVerticesDirty(); m_FillOrigin = 0; } }
        public float fillAmount { get { return m_FillAmount; } set { value = Mathf.Clamp01(value); if (m_FillAmount == value) return; m_FillAmount = value; SetVerticesDirty(); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { if (m_FillClockwise == value) return; m_FillClockwise = value; SetVerticesDirty(); } }
        public int fillOrigin { get { return m_FillOrigin; } set { if (m_FillOrigin == value) return; m_FillOrigin = value; SetVerticesDirty(); } }
        public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
        public bool useSpriteMesh { get { return m_UseSpriteMesh; } set { if (m_UseSpriteMesh == value) return; m_UseSpriteMesh = value; SetVerticesDirty(); } }
        public float pixelsPerUnitMultiplier { get { return m_PixelsPerUnitMultiplier; } set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); } }

        public static Material defaultETC1GraphicMaterial { get { return s_ETC1DefaultUI ?? (s_ETC1DefaultUI = new Material(Shader.Find("UI/DefaultETC1"))); } }

        public override Texture mainTexture
        {
            get
            {
                if (activeSprite == null) return material != null && material.mainTexture != null ? material.mainTexture : s_WhiteTexture ?? base.mainTexture;
                return activeSprite.texture;
            }
        }

        public bool hasBorder { get { return activeSprite != null && activeSprite.border.sqrMagnitude > 0f; } }

        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = 100;
                if (activeSprite) spritePixelsPerUnit = activeSprite.pixelsPerUnit;
                float referencePixelsPerUnit = 100;
                if (canvas) referencePixelsPerUnit = canvas.referencePixelsPerUnit;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }
        protected float multipliedPixelsPerUnit { get { return pixelsPerUnit * m_PixelsPerUnitMultiplier; } }

        public override Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { base.material = value; }
        }

        public virtual void OnBeforeSerialize() { }
        public virtual void OnAfterDeserialize() { m_FillOrigin = Math.Max(0, m_FillOrigin); m_FillAmount = Mathf.Clamp01(m_FillAmount); }

        // The rect the sprite is drawn in, shrunk to the sprite's aspect when preserveAspect is set.
        private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
        {
            var size = activeSprite == null ? Vector2.zero : new Vector2(activeSprite.rect.width, activeSprite.rect.height);
            Rect r = GetPixelAdjustedRect();
            if (shouldPreserveAspect && size.sqrMagnitude > 0.0f)
            {
                var spriteRatio = size.x / size.y;
                var rectRatio = r.width / r.height;
                if (spriteRatio > rectRatio)
                {
                    var oldHeight = r.height;
                    r.height = r.width * (1.0f / spriteRatio);
                    r.y += (oldHeight - r.height) * rectTransform.pivot.y;
                }
                else
                {
                    var oldWidth = r.width;
                    r.width = r.height * spriteRatio;
                    r.x += (oldWidth - r.width) * rectTransform.pivot.x;
                }
            }
            return new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
        }

        public override void SetNativeSize()
        {
            if (activeSprite == null) return;
            float w = activeSprite.rect.width / pixelsPerUnit;
            float h = activeSprite.rect.height / pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
            SetAllDirty();
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (activeSprite == null) { base.OnPopulateMesh(toFill); return; }
            toFill.Clear();
            var v = GetDrawingDimensions(preserveAspect);
            // Every type other than Filled is drawn here as one quad stretched over the rect with
            // UVs from 0 to 1. This includes Sliced and Tiled, and useSpriteMesh is ignored.
            // Unity's Image builds nine-slice and tiled meshes and takes UVs from where the sprite
            // sits in its texture. In this stub, a sprite packed into an atlas would show the
            // whole texture.
            Vector4 uv = new Vector4(0, 0, 1, 1);
            if (type == Type.Filled && fillAmount < 1f)
            {
                if (fillAmount <= 0f) return;
                if (fillMethod == FillMethod.Horizontal)
                {
                    float fill = (v.z - v.x) * fillAmount, fillUv = (uv.z - uv.x) * fillAmount;
                    if (fillOrigin == 1) { v.x = v.z - fill; uv.x = uv.z - fillUv; } else { v.z = v.x + fill; uv.z = uv.x + fillUv; }
                }
                else if (fillMethod == FillMethod.Vertical)
                {
                    float fill = (v.w - v.y) * fillAmount, fillUv = (uv.w - uv.y) * fillAmount;
                    if (fillOrigin == 1) { v.y = v.w - fill; uv.y = uv.w - fillUv; } else { v.w = v.y + fill; uv.w = uv.y + fillUv; }
                }
                else { AddRadial(toFill, v, uv); return; }
            }
            AddQuad(toFill, new Vector2(v.x, v.y), new Vector2(v.z, v.w), color, new Vector2(uv.x, uv.y), new Vector2(uv.z, uv.w));
        }

        // Radial fills as a fan of triangles from the centre over fillAmount of a full turn.
        private void AddRadial(VertexHelper vh, Vector4 v, Vector4 uv)
        {
            // The radial fill in this stub is an elliptical fan that always starts at the top and
            // ignores fillOrigin. Unity's radial fill covers the rect out to its corners and
            // starts from the edge or corner that fillOrigin selects.
            float turn = fillMethod == FillMethod.Radial90 ? 0.25f : fillMethod == FillMethod.Radial180 ? 0.5f : 1f;
            int segments = Mathf.Max(1, Mathf.CeilToInt(64 * turn * fillAmount));
            var center = new Vector2((v.x + v.z) * 0.5f, (v.y + v.w) * 0.5f);
            var half = new Vector2((v.z - v.x) * 0.5f, (v.w - v.y) * 0.5f);
            Color32 c = color;
            int start = vh.currentVertCount;
            vh.AddVert(center, c, new Vector2(0.5f, 0.5f));
            for (int i = 0; i <= segments; i++)
            {
                float a = Mathf.PI * 0.5f + (fillClockwise ? -1f : 1f) * 2f * Mathf.PI * turn * fillAmount * i / segments;
                var dir = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
                vh.AddVert(new Vector3(center.x + dir.x * half.x, center.y + dir.y * half.y), c, new Vector2(0.5f + dir.x * 0.5f, 0.5f + dir.y * 0.5f));
                if (i > 0) vh.AddTriangle(start, start + i, start + i + 1);
            }
        }

        private static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
        {
            int startIndex = vertexHelper.currentVertCount;
            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(uvMin.x, uvMin.y));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(uvMin.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(uvMax.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(uvMax.x, uvMin.y));
            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth
        {
            get
            {
                if (activeSprite == null) return 0;
                if (type == Type.Sliced || type == Type.Tiled) return (activeSprite.border.x + activeSprite.border.z) / multipliedPixelsPerUnit;
                return activeSprite.rect.width / pixelsPerUnit;
            }
        }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight
        {
            get
            {
                if (activeSprite == null) return 0;
                if (type == Type.Sliced || type == Type.Tiled) return (activeSprite.border.y + activeSprite.border.w) / multipliedPixelsPerUnit;
                return activeSprite.rect.height / pixelsPerUnit;
            }
        }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }

        // Without readable texture data in the stand-in, only the threshold rule that needs none applies.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // Unity samples the sprite texture's alpha at the hit point and compares it with the
            // threshold. This stub compares the threshold with the Graphic colour's alpha instead,
            // so transparent pixels of an opaque sprite still take hits here.
            if (alphaHitTestMinimumThreshold <= 0) return true;
            if (alphaHitTestMinimumThreshold > 1) return false;
            return activeSprite == null || color.a >= alphaHitTestMinimumThreshold;
        }

        protected override void OnCanvasHierarchyChanged() { base.OnCanvasHierarchyChanged(); }
    }

    [AddComponentMenu("UI/Raw Image", 12)]
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { useLegacyMeshGeneration = false; }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture == null) return material != null && material.mainTexture != null ? material.mainTexture : base.mainTexture;
                return m_Texture;
            }
        }
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            if (tex == null) return;
            int w = Mathf.RoundToInt(tex.width * uvRect.width);
            int h = Mathf.RoundToInt(tex.height * uvRect.height);
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (mainTexture == null) return;
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 c = color;
            vh.AddVert(new Vector3(v.x, v.y), c, new Vector2(m_UVRect.xMin, m_UVRect.yMin));
            vh.AddVert(new Vector3(v.x, v.w), c, new Vector2(m_UVRect.xMin, m_UVRect.yMax));
            vh.AddVert(new Vector3(v.z, v.w), c, new Vector2(m_UVRect.xMax, m_UVRect.yMax));
            vh.AddVert(new Vector3(v.z, v.y), c, new Vector2(m_UVRect.xMax, m_UVRect.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
