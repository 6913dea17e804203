// Stand-in for UnityEngine (Unity engine): assets (Texture2D with real pixels, Sprite, Material, Shader, Mesh, Font, TextAsset) and Resources, which loads a host's text files and blank placeholders only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's asset classes in memory: textures hold real Color32 pixels that SetPixel,
    /// Graphics.Blit and ReadPixels move between, while materials and property blocks keep values
    /// in dictionaries keyed by name, with integer ids mapped back through Shader.PropertyToID.
    /// Nothing reaches a GPU, and Resources serves only a host's text files and registered
    /// placeholders.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, YUY2 = 21, RGB9e5Float = 22, BC6H = 24, BC7 = 25, BC4 = 26, BC5 = 27, DXT1Crunched = 28, DXT5Crunched = 29, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, EAC_R = 41, EAC_R_SIGNED = 42, EAC_RG = 43, EAC_RG_SIGNED = 44, ETC2_RGB = 45, ETC2_RGBA1 = 46, ETC2_RGBA8 = 47, ASTC_4x4 = 48, ASTC_5x5 = 49, ASTC_6x6 = 50, ASTC_8x8 = 51, ASTC_10x10 = 52, ASTC_12x12 = 53, RG16 = 62, R8 = 63, ETC_RGB4Crunched = 64, ETC2_RGBA8Crunched = 65 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGB64 = 10, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19, BGRA32 = 20 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpritePackingMode { Tight = 0, Rectangle = 1 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        /// <summary>
        /// One field backs both axes here, so setting wrapModeU also changes V; in Unity the U and
        /// V wrap modes are kept apart.
        /// </summary>
        public TextureWrapMode wrapModeU { get { return wrapMode; } set { wrapMode = value; } }
        public TextureWrapMode wrapModeV { get { return wrapMode; } set { wrapMode = value; } }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount { get { return 1; } }
        public Vector2 texelSize { get { return new Vector2(m_Width == 0 ? 0 : 1f / m_Width, m_Height == 0 ? 0 : 1f / m_Height); } }
        /// <summary>
        /// Always IntPtr.Zero in this stub, unlike Unity, which returns the texture's native GPU
        /// resource pointer.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
        public uint updateCount { get; protected set; }
        public void IncrementUpdateCount() { updateCount++; }
    }

    /// <summary>A texture with real pixel storage: SetPixel/GetPixel, LoadImage (size from a PNG/JPEG header, pixels left blank), EncodeToPNG.</summary>
    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        bool m_MipChain;
        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always true here, even after Apply(…, true); in Unity a texture can be made
        /// non-readable.
        /// </summary>
        public bool isReadable { get { return true; } }
        public bool alphaIsTransparency { get; set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Init(width, height, textureFormat, mipChain); }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height, textureFormat, mipCount > 1) { }
        void Init(int w, int h, TextureFormat f, bool mip)
        {
            if (w < 0 || h < 0) throw new UnityException("Failed to create texture because of invalid parameters.");
            m_Width = w; m_Height = h; format = f; m_MipChain = mip;
            m_Pixels = new Color32[w * h];
            var blank = new Color32(205, 205, 205, 205);
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = blank;
        }
        public override int width { get { return m_Width; } set { throw new UnityException("Texture2D.width can't be set; use Resize"); } }
        public override int height { get { return m_Height; } set { throw new UnityException("Texture2D.height can't be set; use Resize"); } }
        public override int mipmapCount { get { if (!m_MipChain) return 1; int n = 1, s = Math.Max(m_Width, m_Height); while (s > 1) { s >>= 1; n++; } return n; } }

        static Texture2D s_White, s_Black, s_Gray, s_Red, s_Clear;
        static Texture2D Solid(ref Texture2D t, Color32 c, string n) { if (t == null || t.m_Destroyed) { t = new Texture2D(4, 4) { name = n }; t.SetPixels32(Enumerable.Repeat(c, 16).ToArray()); } return t; }
        public static Texture2D whiteTexture { get { return Solid(ref s_White, new Color32(255, 255, 255, 255), "UnityWhite"); } }
        public static Texture2D blackTexture { get { return Solid(ref s_Black, new Color32(0, 0, 0, 255), "UnityBlack"); } }
        public static Texture2D grayTexture { get { return Solid(ref s_Gray, new Color32(128, 128, 128, 255), "UnityGrey"); } }
        public static Texture2D redTexture { get { return Solid(ref s_Red, new Color32(255, 0, 0, 255), "UnityRed"); } }
        public static Texture2D normalTexture { get { return Solid(ref s_Clear, new Color32(128, 128, 255, 255), "UnityNormalMap"); } }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height; }
            else { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); }
            return y * m_Width + x;
        }
        public void SetPixel(int x, int y, Color color) { if (m_Width == 0 || m_Height == 0) return; if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return; m_Pixels[y * m_Width + x] = color; }
        /// <summary>
        /// The mip level is ignored: only one level of pixels is stored, while Unity writes to the
        /// given mip.
        /// </summary>
        public void SetPixel(int x, int y, Color color, int mipLevel) { SetPixel(x, y, color); }
        public Color GetPixel(int x, int y) { return m_Width == 0 || m_Height == 0 ? new Color(0, 0, 0, 0) : (Color)m_Pixels[Index(x, y)]; }
        public Color GetPixel(int x, int y, int mipLevel) { return GetPixel(x, y); }
        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Width == 0 || m_Height == 0) return new Color(0, 0, 0, 0);
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y); float fx = x - x0, fy = y - y0;
            var a = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            var b = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.LerpUnclamped(a, b, fy);
        }
        public Color[] GetPixels() { return m_Pixels.Select(c => (Color)c).ToArray(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
            return r;
        }
        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
        public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) { SetPixels(x, y, blockWidth, blockHeight, colors); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }
        public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }
        /// <summary>
        /// Only bumps updateCount, since there is no GPU copy to upload to.
        /// </summary>
        public void Apply() { updateCount++; }
        public void Apply(bool updateMipmaps) { Apply(); }
        /// <summary>
        /// makeNoLongerReadable is ignored, so the texture stays readable, unlike Unity.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { Apply(); }
        public bool Resize(int width, int height) { Init(width, height, format, m_MipChain); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { Init(width, height, format, hasMipMap); return true; }
        public bool Reinitialize(int width, int height) { return Resize(width, height); }
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap) { return Resize(width, height, format, hasMipMap); }
        /// <summary>
        /// Does nothing in this stub; Unity converts the texture to a compressed format.
        /// </summary>
        public void Compress(bool highQuality) { }
        /// <summary>
        /// Always four bytes per pixel in RGBA order, whatever format says; Unity returns the bytes
        /// in the texture's own format.
        /// </summary>
        public byte[] GetRawTextureData() { var r = new byte[m_Pixels.Length * 4]; for (int i = 0; i < m_Pixels.Length; i++) { r[i * 4] = m_Pixels[i].r; r[i * 4 + 1] = m_Pixels[i].g; r[i * 4 + 2] = m_Pixels[i].b; r[i * 4 + 3] = m_Pixels[i].a; } return r; }
        public void LoadRawTextureData(byte[] data) { for (int i = 0; i < m_Pixels.Length && i * 4 + 3 < data.Length; i++) m_Pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]); }
        /// <summary>Reads the picture's size from its PNG or JPEG header and resizes to it; no decoder is here, so the pixels stay blank.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!ImageHeader.TryGetSize(data, out int w, out int h)) { Init(8, 8, TextureFormat.RGBA32, m_MipChain); return false; }
            Init(w, h, format == TextureFormat.RGB24 ? TextureFormat.RGB24 : TextureFormat.RGBA32, m_MipChain);
            return true;
        }
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            // Nothing is rendered: what is read is the cleared (black) frame buffer or the active render texture.
            var src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++) for (int x = 0; x < (int)source.width; x++)
                SetPixel(destX + x, destY + y, src != null ? src.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
        }
        public byte[] EncodeToPNG() { return ImageHeader.EncodePng(m_Width, m_Height, m_Pixels); }
        /// <summary>
        /// Returns PNG bytes in this stub, unlike Unity, which returns JPEG data.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
    }

    // Image sizes from file headers, and a plain PNG writer.
    static class ImageHeader
    {
        public static bool TryGetSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') { w = BE(d, 16); h = BE(d, 20); return w > 0 && h > 0; }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = (d[i + 5] << 8) | d[i + 6]; w = (d[i + 7] << 8) | d[i + 8]; return w > 0 && h > 0; }
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                    i += 2 + ((d[i + 2] << 8) | d[i + 3]);
                }
            }
            return false;
        }
        static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
        public static byte[] EncodePng(int w, int h, Color32[] px)
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--) { raw.WriteByte(0); for (int x = 0; x < w; x++) { var c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); } }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var o = new MemoryStream();
            o.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13]; Put(ihdr, 0, w); Put(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void Put(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; Put(len, 0, data.Length); s.Write(len, 0, 4);
            var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray(); s.Write(td, 0, td.Length);
            var crc = new byte[4]; Put(crc, 0, (int)Crc(td)); s.Write(crc, 0, 4);
        }
        static uint Crc(byte[] d) { uint c = 0xFFFFFFFF; foreach (var b in d) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; } return c ^ 0xFFFFFFFF; }
    }

    public class RenderTexture : Texture
    {
        readonly Texture2D m_Buffer;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; m_Buffer = new Texture2D(width, height); m_Buffer.SetPixels32(new Color32[width * height]); }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public int antiAliasing { get; set; } = 1;
        /// <summary>
        /// There is nothing to allocate: the pixel buffer already exists from the constructor.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public void DiscardContents() { }
        internal Color GetPixel(int x, int y) { return m_Buffer.GetPixel(x, y); }
        internal void Blit(Texture src) { if (src is Texture2D t) for (int y = 0; y < m_Height; y++) for (int x = 0; x < m_Width; x++) m_Buffer.SetPixel(x, y, t.GetPixelBilinear((x + 0.5f) / m_Width, (y + 0.5f) / m_Height)); else if (src is RenderTexture r) for (int y = 0; y < m_Height; y++) for (int x = 0; x < m_Width; x++) m_Buffer.SetPixel(x, y, r.GetPixel(x * r.m_Width / Math.Max(1, m_Width), y * r.m_Height / Math.Max(1, m_Height))); }
        /// <summary>
        /// Each call makes a new texture and ReleaseTemporary does nothing, unlike Unity, which
        /// pools temporary render textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) { return new RenderTexture(width, height, depthBuffer, format); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { if (dest != null) dest.Blit(source); }
        /// <summary>
        /// The material and pass are ignored: the source is only resampled into dest, while Unity
        /// renders it through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest); }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { Blit(source, dest); }
        /// <summary>
        /// Does nothing here; in Unity it renders to the screen or the active target.
        /// </summary>
        public static void Blit(Texture source, Material mat) { }
        /// <summary>
        /// Only a Texture2D-to-Texture2D copy happens here; any other pair copies nothing and gives
        /// no error.
        /// </summary>
        public static void CopyTexture(Texture src, Texture dst) { if (src is Texture2D s && dst is Texture2D d) d.SetPixels(s.GetPixels()); }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        /// <summary>
        /// Always false, with Rectangle packing, because sprites here are never atlas-packed.
        /// </summary>
        public bool packed { get { return false; } }
        public SpritePackingMode packingMode { get { return SpritePackingMode.Rectangle; } }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public Bounds bounds { get { var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0); var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0); return new Bounds(center, size); } }
        public Vector2[] uv { get { var t = texture; float w = t == null ? 1 : t.width, h = t == null ? 1 : t.height; return new[] { new Vector2(rect.xMin / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMax / h), new Vector2(rect.xMin / w, rect.yMin / h), new Vector2(rect.xMax / w, rect.yMin / h) }; } }
        public Vector2[] vertices { get { var b = bounds; return new[] { new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y) }; } }
        /// <summary>
        /// Always one quad of two triangles; meshType is ignored, while Unity builds a tight
        /// outline mesh for Tight sprites.
        /// </summary>
        public ushort[] triangles { get { return new ushort[] { 0, 1, 2, 2, 1, 3 }; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border, false); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            if (rect.xMax > texture.width + 0.001f || rect.yMax > texture.height + 0.001f || rect.x < 0 || rect.y < 0) { Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture."); return null; }
            // pivot is given normalized (0..1); the sprite keeps it in pixels, as Unity does.
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit <= 0 ? 100f : pixelsPerUnit, border = border, name = texture.name };
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        Shader() { }
        /// <summary>No shader files here: every name finds one placeholder shader of that name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Unity returns null for a shader name it cannot find; here any non-empty name gives a
            // shader.
            if (!s_Found.TryGetValue(name, out var s) || s.m_Destroyed) s_Found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out int id)) { id = s_Ids.Count + 1; s_Ids[name] = id; s_Names[id] = name; } return id; } }
        internal static string NameOf(int id) { lock (s_Ids) return s_Names.TryGetValue(id, out var n) ? n : "id" + id; }
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; }
        /// <summary>
        /// Fixed at 2000 in this stub, unlike Unity, which reads the queue from the shader's tags.
        /// </summary>
        public int renderQueue { get { return 2000; } }
        public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }
        public static void SetGlobalFloat(int id, float value) { s_Globals[NameOf(id)] = value; }
        public static void SetGlobalColor(string name, Color value) { s_Globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_Globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_Globals[name] = value; }
        public static float GetGlobalFloat(string name) { return s_Globals.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public static void EnableKeyword(string keyword) { s_Globals["__kw_" + keyword] = true; }
        public static void DisableKeyword(string keyword) { s_Globals.Remove("__kw_" + keyword); }
        public static bool IsKeywordEnabled(string keyword) { return s_Globals.ContainsKey("__kw_" + keyword); }
    }

    /// <summary>A material holds its shader and the property values set on it.</summary>
    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        HashSet<string> m_Keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { shader = source.shader; CopyPropertiesFromMaterial(source); name = source.name; renderQueue = source.renderQueue; }
        [Obsolete] public Material(string contents) { shader = Shader.Find("Standard"); }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public int passCount { get { return 1; } }
        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public string[] shaderKeywords { get { return m_Keywords.ToArray(); } set { m_Keywords = new HashSet<string>(value ?? new string[0]); } }
        T Get<T>(string n, T def) { return m_Props.TryGetValue(n, out var v) && v is T t ? t : def; }
        /// <summary>
        /// Here a name counts as a property only if it was set on the material or is _Color or
        /// _MainTex; Unity checks the properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) { return m_Props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public bool HasProperty(int id) { return HasProperty(Shader.NameOf(id)); }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Shader.NameOf(id), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(Shader.NameOf(id)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int id, int value) { SetFloat(id, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int id) { return (int)GetFloat(id); }
        public void SetInteger(string name, int value) { SetFloat(name, value); }
        public int GetInteger(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public void SetColor(int id, Color value) { SetColor(Shader.NameOf(id), value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
        public Color GetColor(int id) { return GetColor(Shader.NameOf(id)); }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public void SetVector(int id, Vector4 value) { SetVector(Shader.NameOf(id), value); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public Vector4 GetVector(int id) { return GetVector(Shader.NameOf(id)); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(Shader.NameOf(id), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int id) { return GetTexture(Shader.NameOf(id)); }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void SetMatrix(string name, Matrix4x4 value) { m_Props[name] = value; }
        public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
        public void SetFloatArray(string name, float[] values) { m_Props[name] = (float[])values.Clone(); }
        public void SetColorArray(string name, Color[] values) { m_Props[name] = (Color[])values.Clone(); }
        public void SetVectorArray(string name, Vector4[] values) { m_Props[name] = (Vector4[])values.Clone(); }
        public void SetVectorArray(string name, List<Vector4> values) { m_Props[name] = values.ToArray(); }
        public void SetVectorArray(int id, List<Vector4> values) { SetVectorArray(Shader.NameOf(id), values); }
        public void SetFloatArray(string name, List<float> values) { m_Props[name] = values.ToArray(); }
        public void SetColorArray(string name, List<Color> values) { m_Props[name] = values.ToArray(); }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
        public void SetPass(int pass) { }
        public void SetOverrideTag(string tag, string val) { m_Props["__tag_" + tag] = val; }
        /// <summary>
        /// searchFallbacks is ignored and only tags set by SetOverrideTag are found; Unity also
        /// reads the shader's own tags.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks, string defaultValue = "") { return Get("__tag_" + tag, defaultValue); }
        public void CopyPropertiesFromMaterial(Material mat) { m_Props = new Dictionary<string, object>(mat.m_Props); m_Keywords = new HashSet<string>(mat.m_Keywords); }
        public void Lerp(Material start, Material end, float t)
        {
            foreach (var k in start.m_Props.Keys.Intersect(end.m_Props.Keys).ToList())
            {
                var a = start.m_Props[k]; var b = end.m_Props[k];
                if (a is float fa && b is float fb) m_Props[k] = Mathf.Lerp(fa, fb, t);
                else if (a is Color ca && b is Color cb) m_Props[k] = Color.Lerp(ca, cb, t);
                else if (a is Vector4 va && b is Vector4 vb) m_Props[k] = Vector4.Lerp(va, vb, t);
            }
        }
    }
    [Flags] public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public bool isEmpty { get { return m_Props.Count == 0; } }
        public void Clear() { m_Props.Clear(); }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Shader.NameOf(id), value); }
        public float GetFloat(string name) { return m_Props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public float GetFloat(int id) { return GetFloat(Shader.NameOf(id)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public void SetColor(int id, Color value) { SetColor(Shader.NameOf(id), value); }
        public Color GetColor(string name) { return m_Props.TryGetValue(name, out var v) && v is Color c ? c : new Color(0, 0, 0, 0); }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public void SetVector(int id, Vector4 value) { SetVector(Shader.NameOf(id), value); }
        public Vector4 GetVector(string name) { return m_Props.TryGetValue(name, out var v) && v is Vector4 x ? x : Vector4.zero; }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(Shader.NameOf(id), value); }
        public Texture GetTexture(string name) { return m_Props.TryGetValue(name, out var v) ? v as Texture : null; }
        internal void CopyFrom(MaterialPropertyBlock other) { m_Props.Clear(); foreach (var kv in other.m_Props) m_Props[kv.Key] = kv.Value; }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        Vector4[] m_Tangents = new Vector4[0];
        int[] m_Triangles = new int[0];
        public Mesh() { name = ""; }
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = (Vector4[])(value ?? new Vector4[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])(value ?? new Color[0]).Clone(); } }
        public Color32[] colors32 { get { return m_Colors.Select(c => (Color32)c).ToArray(); } set { m_Colors = (value ?? new Color32[0]).Select(c => (Color)c).ToArray(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])(value ?? new int[0]).Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }
        /// <summary>
        /// Always 1 and the setter is ignored, so every submesh argument below addresses the same
        /// single index list.
        /// </summary>
        public int subMeshCount { get { return 1; } set { } }
        public Bounds bounds { get; set; }
        public bool isReadable { get { return true; } }
        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout) { m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0]; m_Tangents = new Vector4[0]; m_Triangles = new int[0]; bounds = new Bounds(); }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetNormals(List<Vector3> inNormals) { normals = inNormals.ToArray(); }
        public void SetTangents(List<Vector4> inTangents) { tangents = inTangents.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        /// <summary>
        /// Channels other than 0 and 1 are dropped without error, unlike Unity, which stores up to
        /// eight UV channels.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else if (channel == 1) uv2 = uvs.ToArray(); }
        public void SetUVs(int channel, List<Vector4> uvs) { SetUVs(channel, uvs.Select(v => (Vector2)v).ToList()); }
        public void SetTriangles(int[] tris, int submesh) { triangles = tris; }
        public void SetTriangles(List<int> tris, int submesh) { triangles = tris.ToArray(); }
        public void SetTriangles(List<int> tris, int submesh, bool calculateBounds) { triangles = tris.ToArray(); if (calculateBounds) RecalculateBounds(); }
        /// <summary>
        /// The topology is ignored and the indices are kept as triangles.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
        public int[] GetTriangles(int submesh) { return triangles; }
        public int[] GetIndices(int submesh) { return triangles; }
        public void GetVertices(List<Vector3> v) { v.Clear(); v.AddRange(m_Vertices); }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero); foreach (var v in m_Vertices) b.Encapsulate(v); bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                var f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        /// <summary>
        /// Fills zero tangents, while Unity computes them from normals and UVs.
        /// </summary>
        public void RecalculateTangents() { m_Tangents = new Vector4[m_Vertices.Length]; }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int index; public int size; public FontStyle style;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
        public int bearing { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
        public int minX { get; set; }
        public int maxX { get; set; }
        public Vector2 uvBottomLeft { get; set; }
        public Vector2 uvBottomRight { get; set; }
        public Vector2 uvTopRight { get; set; }
        public Vector2 uvTopLeft { get; set; }
    }

    /// <summary>A font without glyph files: every character gets a box measured from the font size.</summary>
    public sealed class Font : Object
    {
        public Font() { name = ""; }
        public Font(string name) { this.name = name; }
        public static event Action<Font> textureRebuilt;
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int ascent { get { return (int)(fontSize * 0.8f); } }
        public int fontSize { get; private set; } = 16;
        public int lineHeight { get { return (int)Math.Ceiling(fontSize * 1.15f); } }
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size, fontNames = new[] { fontname } }; }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font(fontnames.FirstOrDefault() ?? "") { fontSize = size, fontNames = fontnames }; }
        /// <summary>
        /// Always empty in this stub, unlike Unity, which lists the fonts installed on the system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
        public bool HasCharacter(char c) { return !char.IsControl(c); }
        public void RequestCharactersInTexture(string characters) { RequestCharactersInTexture(characters, 0, FontStyle.Normal); }
        public void RequestCharactersInTexture(string characters, int size) { RequestCharactersInTexture(characters, size, FontStyle.Normal); }
        /// <summary>
        /// Does nothing, so textureRebuilt fires only through RaiseRebuilt.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size <= 0 ? fontSize : size;
            int adv = ch == ' ' ? s / 3 : char.IsUpper(ch) || char.IsDigit(ch) ? (int)(s * 0.6f) : (int)(s * 0.5f);
            info = new CharacterInfo { index = ch, size = s, style = style, advance = adv, glyphWidth = adv, glyphHeight = s, minX = 0, maxX = adv, minY = -(s / 5), maxY = (int)(s * 0.8f) };
            return HasCharacter(ch);
        }
        internal static void RaiseRebuilt(Font f) { textureRebuilt?.Invoke(f); }
    }

    public class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        public long dataSize { get { return m_Bytes.Length; } }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    /// <summary>
    /// The game's Resources folder is not here, so nothing loads: Load returns null and LoadAll an empty array.
    /// The exceptions are a text file that a host places under Application.dataPath/Resources (TextAsset only), and
    /// a blank placeholder a host adds in place of missing art (AddPlaceholder, a stand-in-only name).
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();
        /// <summary>Stand-in only: the asset at the path (folder/name) is this blank object until the process ends.</summary>
        public static void AddPlaceholder(string path, Object asset) { s_Placeholders[path] = asset; }
        static IEnumerable<Object> Placeholders(string folder, Type type) { return s_Placeholders.Where(p => Path.GetDirectoryName(p.Key) == folder && type.IsInstanceOfType(p.Value)).Select(p => p.Value); }
        static TextAsset LoadText(string path)
        {
            var dir = Path.Combine(Application.dataPath, "Resources");
            if (!Directory.Exists(dir)) return null;
            var baseName = Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar));
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".yaml", "" })
                if (File.Exists(baseName + ext)) return new TextAsset(File.ReadAllBytes(baseName + ext)) { name = Path.GetFileName(path) };
            return null;
        }
        static IEnumerable<TextAsset> LoadTexts(string path)
        {
            var dir = Path.Combine(Application.dataPath, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            if (!Directory.Exists(dir)) return Enumerable.Empty<TextAsset>();
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToList();
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance) { return s_Placeholders.TryGetValue(path, out var p) && systemTypeInstance.IsInstanceOfType(p) ? p : systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : null; }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LoadTexts(path).Cast<Object>() : new Object[0]).Concat(Placeholders(path, systemTypeInstance)).ToArray(); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { m_Asset = Load(path, type) }; r.Finish(); return r; }
        public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindObjects(type, true).ToArray(); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindObjects(typeof(T), true).Cast<T>().ToArray(); }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); GC.Collect(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)GetBuiltinResource(typeof(T), path); }
        /// <summary>
        /// Only a Font request gives an object here; Unity also returns its built-in meshes,
        /// materials and other resources.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path) { return type == typeof(Font) ? new Font(Path.GetFileNameWithoutExtension(path)) : null; }
    }
}
