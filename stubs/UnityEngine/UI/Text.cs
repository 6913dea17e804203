// Stand-in for UnityEngine.UI (Unity UI package): Text, with preferred sizes estimated by plain arithmetic (no font rendering).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    // Size estimates for text: each character advances half the font size (0.55 for bold), a line is 1.2 font sizes high.
    internal static class TextEstimate
    {
        private static readonly Regex s_Tags = new Regex("<[^<>]*>");
        public const float Advance = 0.5f, BoldAdvance = 0.55f, LineHeight = 1.2f;

        public static string Plain(string text, bool richText) { return string.IsNullOrEmpty(text) ? "" : richText ? s_Tags.Replace(text, "") : text; }

        // The lines the text breaks into: at newlines and, when a positive width is given, at word boundaries past it.
        public static List<string> Lines(string plain, float charWidth, float maxWidth)
        {
            var result = new List<string>();
            foreach (var raw in plain.Replace("\r", "").Split('\n'))
            {
                if (maxWidth <= 0f || raw.Length * charWidth <= maxWidth) { result.Add(raw); continue; }
                int perLine = Math.Max(1, (int)(maxWidth / charWidth));
                string rest = raw;
                while (rest.Length > perLine)
                {
                    int cut = rest.LastIndexOf(' ', perLine);
                    if (cut <= 0) cut = perLine;
                    result.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut).TrimStart(' ');
                }
                result.Add(rest);
            }
            return result;
        }

        public static float Width(string plain, float charWidth)
        {
            float width = 0f;
            foreach (var line in Lines(plain, charWidth, 0f)) width = Math.Max(width, line.Length * charWidth);
            return width;
        }

        public static float Height(string plain, float charWidth, float maxWidth, float lineHeight)
        {
            if (plain.Length == 0) return 0f;
            return Lines(plain, charWidth, maxWidth).Count * lineHeight;
        }
    }

    [RequireComponent(typeof(CanvasRenderer))]
    [AddComponentMenu("UI/Text", 10)]
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1.0f;
        [TextArea(3, 10)] [SerializeField] protected string m_Text = String.Empty;

        protected Text() { useLegacyMeshGeneration = false; }

        public Font font { get { return m_Font; } set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    if (String.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public bool supportRichText { get { return m_RichText; } set { if (m_RichText == value) return; m_RichText = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { if (m_BestFit == value) return; m_BestFit = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int resizeTextMinSize { get { return m_MinSize; } set { if (m_MinSize == value) return; m_MinSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { if (m_MaxSize == value) return; m_MaxSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public TextAnchor alignment { get { return m_Alignment; } set { if (m_Alignment == value) return; m_Alignment = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { if (m_AlignByGeometry == value) return; m_AlignByGeometry = value; SetVerticesDirty(); } }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { if (m_HorizontalOverflow == value) return; m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { if (m_VerticalOverflow == value) return; m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float lineSpacing { get { return m_LineSpacing; } set { if (m_LineSpacing == value) return; m_LineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { if (m_FontStyle == value) return; m_FontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } }

        public float pixelsPerUnit
        {
            get
            {
                var localCanvas = canvas;
                if (!localCanvas) return 1;
                if (!font || font.dynamic) return localCanvas.scaleFactor;
                if (m_FontSize <= 0 || font.fontSize <= 0) return 1;
                return font.fontSize / (float)m_FontSize;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                if (font != null && font.material != null && font.material.mainTexture != null) return font.material.mainTexture;
                if (m_Material != null) return m_Material.mainTexture;
                return base.mainTexture;
            }
        }

        private float CharWidth { get { bool bold = m_FontStyle == FontStyle.Bold || m_FontStyle == FontStyle.BoldAndItalic; return m_FontSize * (bold ? TextEstimate.BoldAdvance : TextEstimate.Advance); } }
        private string PlainText { get { return TextEstimate.Plain(m_Text, m_RichText); } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        /// <summary>
        /// Width comes from the fixed per-character estimate in TextEstimate, with no font metrics,
        /// kerning or glyph sizes, unlike Unity, which measures the text with the font's text
        /// generator.
        /// </summary>
        public virtual float preferredWidth { get { return TextEstimate.Width(PlainText, CharWidth); } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight
        {
            get
            {
                // In Unity the preferred height comes from the font's text generator, so best fit
                // and font metrics affect it; here it is only the number of estimated lines times
                // the font size times 1.2 times the line spacing.
                float wrapWidth = m_HorizontalOverflow == HorizontalWrapMode.Wrap ? GetPixelAdjustedRect().size.x : 0f;
                return TextEstimate.Height(PlainText, CharWidth, wrapWidth, m_FontSize * TextEstimate.LineHeight * m_LineSpacing);
            }
        }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }

        // One quad per line, as wide as the line's estimated width, placed by the alignment.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Unity builds one quad per glyph from the font's text generator, applying best fit
            // and vertical overflow; this stub builds one quad per line from the character
            // estimate, with the whole texture mapped onto it, and ignores the font, best fit,
            // alignByGeometry and vertical overflow.
            toFill.Clear();
            // Unity returns here whenever the font is null; this stub still builds quads when
            // there is no font but the text is not empty.
            if (font == null && string.IsNullOrEmpty(m_Text)) return;
            var rect = GetPixelAdjustedRect();
            float wrapWidth = m_HorizontalOverflow == HorizontalWrapMode.Wrap ? rect.width : 0f;
            var lines = TextEstimate.Lines(PlainText, CharWidth, wrapWidth);
            float lineHeight = m_FontSize * TextEstimate.LineHeight * m_LineSpacing;
            int a = (int)m_Alignment;
            float total = lines.Count * lineHeight;
            float top = a / 3 == 0 ? rect.yMax : a / 3 == 1 ? rect.center.y + total * 0.5f : rect.yMin + total;
            Color32 c = color;
            for (int i = 0; i < lines.Count; i++)
            {
                float w = lines[i].Length * CharWidth;
                if (w <= 0f) continue;
                float x = a % 3 == 0 ? rect.xMin : a % 3 == 1 ? rect.center.x - w * 0.5f : rect.xMax - w;
                float y = top - (i + 1) * lineHeight;
                int start = toFill.currentVertCount;
                toFill.AddVert(new Vector3(x, y), c, new Vector2(0, 0));
                toFill.AddVert(new Vector3(x, y + lineHeight), c, new Vector2(0, 1));
                toFill.AddVert(new Vector3(x + w, y + lineHeight), c, new Vector2(1, 1));
                toFill.AddVert(new Vector3(x + w, y), c, new Vector2(1, 0));
                toFill.AddTriangle(start, start + 1, start + 2);
                toFill.AddTriangle(start + 2, start + 3, start);
            }
        }

        public void FontTextureChanged() { if (!this) return; SetAllDirty(); }
        public override string ToString() { return m_Text; }
    }
}
