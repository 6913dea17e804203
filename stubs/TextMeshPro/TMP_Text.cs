// Stand-in for TMPro (TextMesh Pro package): TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset and the text enums; sizes are plain arithmetic estimates.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224, Converted = 65535
    }
    public enum HorizontalAlignmentOptions { Left = 1, Center = 2, Right = 4, Justified = 8, Flush = 16, Geometry = 32 }
    public enum VerticalAlignmentOptions { Top = 256, Middle = 512, Bottom = 1024, Baseline = 2048, Geometry = 4096, Capline = 8192 }
    [Flags] public enum FontStyles { Normal = 0x0, Bold = 0x1, Italic = 0x2, Underline = 0x4, LowerCase = 0x8, UpperCase = 0x10, SmallCaps = 0x20, Strikethrough = 0x40, Superscript = 0x80, Subscript = 0x100, Highlight = 0x200 }
    public enum FontWeight { Thin = 100, ExtraLight = 200, Light = 300, Regular = 400, Medium = 500, SemiBold = 600, Bold = 700, Heavy = 800, Black = 900 }
    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }
    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 }
    public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF }
    public enum TMP_TextElementType { Character, Sprite }

    public class TMP_Asset : ScriptableObject
    {
        public int hashCode;
        public Material material;
        public int materialHashCode;
    }

    [Serializable]
    public class FaceInfo
    {
        public string familyName = "", styleName = "";
        public int pointSize = 90;
        public float scale = 1f, lineHeight = 108f, ascentLine = 85f, capLine = 65f, meanLine = 45f, baseline, descentLine = -22f, underlineOffset = -10f, tabWidth = 20f;
    }

    public class TMP_FontAsset : TMP_Asset
    {
        public FaceInfo faceInfo = new FaceInfo();
        public Texture2D atlasTexture;
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
        public float normalStyle, boldStyle = 0.75f, normalSpacingOffset, boldSpacing = 7f;
        public static TMP_FontAsset CreateFontAsset(Font font) { var asset = CreateInstance<TMP_FontAsset>(); asset.name = font == null ? "" : font.name; asset.faceInfo.familyName = asset.name; return asset; }
        // A stand-in font has every character.
        public bool HasCharacter(char character) { return true; }
        public bool HasCharacters(string text) { return true; }
    }

    public class TMP_SpriteAsset : TMP_Asset
    {
        public Texture spriteSheet;
    }

    [Serializable]
    public struct TMP_LineInfo
    {
        public int characterCount, visibleCharacterCount, firstCharacterIndex, lastCharacterIndex;
        public float lineHeight, width;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount, spriteCount, spaceCount, wordCount, linkCount, lineCount, pageCount;
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_TextInfo() { }
        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }
        public void Clear() { characterCount = spriteCount = spaceCount = wordCount = linkCount = lineCount = pageCount = 0; lineInfo = new TMP_LineInfo[0]; }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] [TextArea(5, 10)] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected Color32 m_faceColor = new Color32(255, 255, 255, 255);
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] protected float m_outlineWidth;
        [SerializeField] protected float m_fontSize = 36;
        [SerializeField] protected float m_fontSizeMin = 18;
        [SerializeField] protected float m_fontSizeMax = 72;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected FontWeight m_fontWeight = FontWeight.Regular;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected float m_characterSpacing, m_wordSpacing, m_lineSpacing, m_paragraphSpacing;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected float m_wordWrappingRatios = 0.4f;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected bool m_enableKerning = true;
        [SerializeField] protected bool m_enableExtraPadding;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_parseCtrlCharacters = true;
        [SerializeField] protected bool m_isRightToLeft;
        [SerializeField] protected int m_maxVisibleCharacters = 99999, m_maxVisibleWords = 99999, m_maxVisibleLines = 99999;
        [SerializeField] protected int m_pageToDisplay = 1;
        [SerializeField] protected Vector4 m_margin = new Vector4(0, 0, 0, 0);
        [SerializeField] protected bool m_autoSizeTextContainer;
        [SerializeField] protected TextureMappingOptions m_horizontalMapping, m_verticalMapping;
        [SerializeField] protected bool m_isOrthographic = true;
        [SerializeField] protected bool m_isCullingEnabled;
        protected TMP_TextInfo m_textInfo;
        protected bool m_havePropertiesChanged;
        protected float m_fontScale = 1;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value ?? string.Empty;
                m_havePropertiesChanged = true;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }
        public void SetText(string sourceText, float arg0) { SetText(sourceText, arg0, 0, 0); }
        public void SetText(string sourceText, float arg0, float arg1) { SetText(sourceText, arg0, arg1, 0); }
        // Replaces {0}, {1}, {2} (with an optional :N decimals suffix) by the arguments, as TMP does.
        public void SetText(string sourceText, float arg0, float arg1, float arg2)
        {
            var args = new[] { arg0, arg1, arg2 };
            var sb = new StringBuilder();
            for (int i = 0; i < sourceText.Length; i++)
            {
                char c = sourceText[i];
                if (c == '{' && i + 2 < sourceText.Length && sourceText[i + 1] >= '0' && sourceText[i + 1] <= '2')
                {
                    int close = sourceText.IndexOf('}', i);
                    if (close > 0)
                    {
                        int index = sourceText[i + 1] - '0';
                        string spec = sourceText.Substring(i + 2, close - i - 2);
                        int decimals;
                        if (!spec.StartsWith(":") || !int.TryParse(spec.Substring(1), out decimals)) decimals = 0;
                        sb.Append(args[index].ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture));
                        i = close;
                        continue;
                    }
                }
                sb.Append(c);
            }
            text = sb.ToString();
        }
        public void SetText(StringBuilder sourceText) { text = sourceText == null ? "" : sourceText.ToString(); }
        public void SetCharArray(char[] sourceText) { text = sourceText == null ? "" : new string(sourceText); }
        public void SetCharArray(char[] sourceText, int start, int length) { text = sourceText == null ? "" : new string(sourceText, start, length); }

        public TMP_FontAsset font { get { return m_fontAsset; } set { if (m_fontAsset == value) return; m_fontAsset = value; SetAllDirty(); } }
        public virtual Material fontSharedMaterial { get { return m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset != null ? m_fontAsset.material : null; } set { if (m_sharedMaterial == value) return; m_sharedMaterial = value; SetMaterialDirty(); } }
        public virtual Material[] fontSharedMaterials { get { return new[] { fontSharedMaterial }; } set { if (value != null && value.Length > 0) fontSharedMaterial = value[0]; } }
        /// <summary>
        /// Returns the shared material itself, whereas TMP's fontMaterial getter gives this object
        /// its own instance of the material.
        /// </summary>
        public Material fontMaterial { get { return fontSharedMaterial; } set { fontSharedMaterial = value; } }
        public virtual Material[] fontMaterials { get { return fontSharedMaterials; } set { fontSharedMaterials = value; } }
        public override Color color { get { return base.color; } set { base.color = value; } }
        public float alpha { get { return color.a; } set { var c = color; if (c.a == value) return; c.a = value; color = c; } }
        public Color32 faceColor { get { return m_faceColor; } set { if (m_faceColor.Equals(value)) return; m_faceColor = value; SetVerticesDirty(); } }
        public Color32 outlineColor { get { return m_outlineColor; } set { m_outlineColor = value; SetVerticesDirty(); } }
        public float outlineWidth { get { return m_outlineWidth; } set { m_outlineWidth = value; SetVerticesDirty(); } }
        public float fontSize { get { return m_fontSize; } set { if (m_fontSize == value) return; m_fontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        /// <summary>
        /// Always 1 here, and enableAutoSizing, fontSizeMin and fontSizeMax change no size; TMP
        /// scales the font between those bounds when auto sizing is on.
        /// </summary>
        public float fontScale { get { return m_fontScale; } }
        public FontWeight fontWeight { get { return m_fontWeight; } set { if (m_fontWeight == value) return; m_fontWeight = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float pixelsPerUnit { get { var c = canvas; return c == null ? 1 : c.scaleFactor; } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { if (m_enableAutoSizing == value) return; m_enableAutoSizing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { if (m_fontSizeMin == value) return; m_fontSizeMin = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { if (m_fontSizeMax == value) return; m_fontSizeMax = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { if (m_fontStyle == value) return; m_fontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool isUsingBold { get { return (m_fontStyle & FontStyles.Bold) != 0 || m_fontWeight >= FontWeight.Bold; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { if (m_textAlignment == value) return; m_textAlignment = value; SetVerticesDirty(); } }
        public HorizontalAlignmentOptions horizontalAlignment { get { return (HorizontalAlignmentOptions)((int)m_textAlignment & 0xFF); } set { alignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF00) | (int)value); } }
        public VerticalAlignmentOptions verticalAlignment { get { return (VerticalAlignmentOptions)((int)m_textAlignment & 0xFF00); } set { alignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF) | (int)value); } }
        public float characterSpacing { get { return m_characterSpacing; } set { if (m_characterSpacing == value) return; m_characterSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float wordSpacing { get { return m_wordSpacing; } set { if (m_wordSpacing == value) return; m_wordSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float lineSpacing { get { return m_lineSpacing; } set { if (m_lineSpacing == value) return; m_lineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float paragraphSpacing { get { return m_paragraphSpacing; } set { if (m_paragraphSpacing == value) return; m_paragraphSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { if (m_enableWordWrapping == value) return; m_enableWordWrapping = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float wordWrappingRatios { get { return m_wordWrappingRatios; } set { if (m_wordWrappingRatios == value) return; m_wordWrappingRatios = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { if (m_overflowMode == value) return; m_overflowMode = value; SetVerticesDirty(); } }
        public bool isTextOverflowing { get { var r = rectTransform.rect; return preferredHeight > r.height + 0.01f || (!m_enableWordWrapping && preferredWidth > r.width + 0.01f); } }
        public bool enableKerning { get { return m_enableKerning; } set { if (m_enableKerning == value) return; m_enableKerning = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool extraPadding { get { return m_enableExtraPadding; } set { if (m_enableExtraPadding == value) return; m_enableExtraPadding = value; SetVerticesDirty(); } }
        public bool richText { get { return m_isRichText; } set { if (m_isRichText == value) return; m_isRichText = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool parseCtrlCharacters { get { return m_parseCtrlCharacters; } set { m_parseCtrlCharacters = value; SetVerticesDirty(); } }
        public bool isRightToLeftText { get { return m_isRightToLeft; } set { m_isRightToLeft = value; SetVerticesDirty(); } }
        /// <summary>
        /// Stored only: no character, word or line limit is applied when the mesh is built, whereas
        /// TMP hides whatever lies beyond these limits.
        /// </summary>
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { if (m_maxVisibleCharacters == value) return; m_maxVisibleCharacters = value; SetVerticesDirty(); } }
        public int maxVisibleWords { get { return m_maxVisibleWords; } set { if (m_maxVisibleWords == value) return; m_maxVisibleWords = value; SetVerticesDirty(); } }
        public int maxVisibleLines { get { return m_maxVisibleLines; } set { if (m_maxVisibleLines == value) return; m_maxVisibleLines = value; SetVerticesDirty(); } }
        public int pageToDisplay { get { return m_pageToDisplay; } set { m_pageToDisplay = value; SetVerticesDirty(); } }
        public virtual Vector4 margin { get { return m_margin; } set { if (m_margin == value) return; m_margin = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool autoSizeTextContainer { get { return m_autoSizeTextContainer; } set { if (m_autoSizeTextContainer == value) return; m_autoSizeTextContainer = value; if (value) { LayoutRebuilder.MarkLayoutForRebuild(rectTransform); SetLayoutDirty(); } } }
        public TextureMappingOptions horizontalMapping { get { return m_horizontalMapping; } set { m_horizontalMapping = value; SetVerticesDirty(); } }
        public TextureMappingOptions verticalMapping { get { return m_verticalMapping; } set { m_verticalMapping = value; SetVerticesDirty(); } }
        public bool isOrthographic { get { return m_isOrthographic; } set { m_isOrthographic = value; } }
        public bool enableCulling { get { return m_isCullingEnabled; } set { m_isCullingEnabled = value; } }
        public bool havePropertiesChanged { get { return m_havePropertiesChanged; } set { m_havePropertiesChanged = value; if (value) SetAllDirty(); } }
        public TMP_TextInfo textInfo { get { if (m_textInfo == null) m_textInfo = new TMP_TextInfo(this); if (m_havePropertiesChanged) ForceMeshUpdate(); return m_textInfo; } }

        // Estimates: each character advances half the font size (0.55 when bold) plus character spacing in em/100; a line is 1.2 font sizes.
        protected float CharWidth { get { return m_fontSize * (isUsingBold ? TextEstimate.BoldAdvance : TextEstimate.Advance) + m_fontSize * m_characterSpacing / 100f; } }
        protected float LineHeight { get { return m_fontSize * TextEstimate.LineHeight + m_fontSize * m_lineSpacing / 100f; } }
        protected string PlainText { get { return TextEstimate.Plain(m_text, m_isRichText); } }
        protected float WrapWidth { get { return m_enableWordWrapping ? rectTransform.rect.width - m_margin.x - m_margin.z : 0f; } }

        public float preferredWidth { get { return TextEstimate.Width(PlainText, CharWidth) + m_margin.x + m_margin.z; } }
        public float preferredHeight { get { return TextEstimate.Height(PlainText, CharWidth, WrapWidth, LineHeight) + m_margin.y + m_margin.w; } }
        public float renderedWidth { get { return Mathf.Min(preferredWidth, rectTransform.rect.width); } }
        public float renderedHeight { get { return Mathf.Min(preferredHeight, rectTransform.rect.height); } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minWidth { get { return 0; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float maxWidth { get { return float.PositiveInfinity; } }
        public virtual float maxHeight { get { return float.PositiveInfinity; } }
        public virtual int layoutPriority { get { return 0; } }
        /// <summary>
        /// Always -1 here because no overflow is tracked, and overflowMode has no effect; TMP gives
        /// the index of the first character that does not fit.
        /// </summary>
        public int firstOverflowCharacterIndex { get { return -1; } }

        public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }
        public Vector2 GetPreferredValues(float width, float height) { return GetPreferredValues(m_text, width, height); }
        public Vector2 GetPreferredValues(string text) { return GetPreferredValues(text, 0, 0); }
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            string plain = TextEstimate.Plain(text, m_isRichText);
            float wrap = m_enableWordWrapping && width > 0 ? width - m_margin.x - m_margin.z : 0f;
            return new Vector2(TextEstimate.Width(plain, CharWidth) + m_margin.x + m_margin.z, TextEstimate.Height(plain, CharWidth, wrap, LineHeight) + m_margin.y + m_margin.w);
        }
        public Vector2 GetRenderedValues() { return new Vector2(renderedWidth, renderedHeight); }
        /// <summary>
        /// The argument is ignored; TMP measures only the visible characters when it is true.
        /// </summary>
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters) { return GetRenderedValues(); }

        // Fills textInfo from the estimate: characters, spaces, words and the wrapped lines.
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (m_textInfo == null) m_textInfo = new TMP_TextInfo(this);
            m_textInfo.Clear();
            string plain = PlainText;
            var lines = TextEstimate.Lines(plain, CharWidth, WrapWidth);
            m_textInfo.characterCount = plain.Length;
            foreach (char c in plain) if (c == ' ') m_textInfo.spaceCount++;
            m_textInfo.wordCount = plain.Split(new[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
            m_textInfo.lineCount = plain.Length == 0 ? 0 : lines.Count;
            // pageCount is always 1 and no per-character or mesh data is filled, whereas TMP
            // splits text into pages and fills characterInfo and meshInfo.
            m_textInfo.pageCount = 1;
            m_textInfo.lineInfo = new TMP_LineInfo[m_textInfo.lineCount];
            int first = 0;
            for (int i = 0; i < m_textInfo.lineCount; i++)
            {
                var line = lines[i];
                m_textInfo.lineInfo[i] = new TMP_LineInfo { characterCount = line.Length, visibleCharacterCount = line.Replace(" ", "").Length, firstCharacterIndex = first, lastCharacterIndex = first + line.Length - 1, lineHeight = LineHeight, width = line.Length * CharWidth };
                first += line.Length + 1;
            }
            m_havePropertiesChanged = false;
        }
        public void ForceMeshUpdate() { ForceMeshUpdate(false, false); }
        public TMP_TextInfo GetTextInfo(string text) { var saved = m_text; m_text = text ?? ""; ForceMeshUpdate(); m_text = saved; m_havePropertiesChanged = true; return m_textInfo; }
        public virtual void UpdateMeshPadding() { }
        public virtual void UpdateVertexData() { SetVerticesDirty(); }
        /// <summary>
        /// Empty here, while TMP clears the text mesh.
        /// </summary>
        public void ClearMesh() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public string GetParsedText() { return PlainText; }

        /// <summary>
        /// Draws one solid quad per line in the graphic's color, sized by the width estimate, where
        /// TMP draws a textured quad per glyph from the font atlas. Vertical alignment, faceColor
        /// and the outline are not used.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            var rect = GetPixelAdjustedRect();
            var lines = TextEstimate.Lines(PlainText, CharWidth, WrapWidth);
            Color32 c = color;
            float top = rect.yMax - m_margin.y;
            for (int i = 0; i < lines.Count; i++)
            {
                float w = lines[i].Length * CharWidth;
                if (w <= 0f) continue;
                float x = rect.xMin + m_margin.x;
                var h = horizontalAlignment;
                if (h == HorizontalAlignmentOptions.Center) x = rect.center.x - w * 0.5f;
                else if (h == HorizontalAlignmentOptions.Right) x = rect.xMax - m_margin.z - w;
                float y = top - (i + 1) * LineHeight;
                int start = toFill.currentVertCount;
                toFill.AddVert(new Vector3(x, y), c, new Vector2(0, 0));
                toFill.AddVert(new Vector3(x, y + LineHeight), c, new Vector2(0, 1));
                toFill.AddVert(new Vector3(x + w, y + LineHeight), c, new Vector2(1, 1));
                toFill.AddVert(new Vector3(x + w, y), c, new Vector2(1, 0));
                toFill.AddTriangle(start, start + 1, start + 2);
                toFill.AddTriangle(start + 2, start + 3, start);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [AddComponentMenu("UI/TextMeshPro - Text (UI)", 11)]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class TextMeshProUGUI : TMP_Text, ILayoutElement
    {
        public override Material materialForRendering { get { return fontSharedMaterial != null ? fontSharedMaterial : base.materialForRendering; } }
        public override void SetVerticesDirty() { m_havePropertiesChanged = true; base.SetVerticesDirty(); }
        public override void SetLayoutDirty() { base.SetLayoutDirty(); }
        public override void SetMaterialDirty() { base.SetMaterialDirty(); }
        public override void SetAllDirty() { base.SetAllDirty(); }
        public override void Rebuild(CanvasUpdate update) { if (update == CanvasUpdate.PreRender && m_havePropertiesChanged) ForceMeshUpdate(); base.Rebuild(update); }
    }

    [RequireComponent(typeof(MeshRenderer))]
    [AddComponentMenu("Mesh/TextMeshPro - Text")]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class TextMeshPro : TMP_Text, ILayoutElement
    {
        /// <summary>
        /// Stored only and never passed to the renderer, whereas TMP's TextMeshPro applies the
        /// sorting layer and order to its MeshRenderer.
        /// </summary>
        [SerializeField] private int m_sortingLayerID;
        [SerializeField] private int m_sortingOrder;
        public int sortingLayerID { get { return m_sortingLayerID; } set { m_sortingLayerID = value; } }
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
        public new Renderer renderer { get { return GetComponent<Renderer>(); } }
        public override void SetVerticesDirty() { m_havePropertiesChanged = true; base.SetVerticesDirty(); }
    }
}
