/*
 * Static helpers for Texture2D: stacking textures vertically into one, resizing through a
 * temporary render texture or by bilinear sampling, and testing for any transparent pixel. The
 * stacking helpers share the idea of a gap of transparent rows between textures, and the
 * pixel-reading helpers need readable source textures.
 */
using System.Linq;
using UnityEngine;

namespace Zentenex.Modules.ResourcesUI
{
    public static class TextureHelper
    {
        /// <summary>
        /// Adds each height plus one gap, then removes the trailing gap; e.g. heights 100 and 50
        /// with space 15 give 115 + 65 - 15 = 165, and no textures give 0.
        /// </summary>
        public static int GetHeight(int space, params Texture2D[] textures2D)
        {
            var height = textures2D.Sum(texture => texture.height + space);
            if (height > 0)
            {
                height -= space;
            }

            return height;
        }

        /// <summary>
        /// Fills height full-width rows with transparent black starting at row iterator, and
        /// advances iterator past them so the caller keeps writing above the gap.
        /// </summary>
        private static void DrawSpace(Texture2D texture, int height, ref int iterator)
        {
            for (int i = 0; i < height; i++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    texture.SetPixel(x, iterator, new Color32(0, 0, 0, 0));
                }

                iterator++;
            }
        }
        
        /// <summary>
        /// Объединение текстур в одну, все текстуры должны оыть одинаковой ширины
        /// </summary>
        public static void CombineTextures(int width, int spacePixel, out Texture2D result, params Texture2D[] textures2D)
        {
            // The result's height and the gaps drawn below both use 15 rows, so the copied rows
            // fill the texture exactly.
            result = new Texture2D(width, GetHeight(15, textures2D), TextureFormat.ARGB32, true);
            int height = 0;
            var firstTexture = textures2D.First();

            // Textures are copied in reverse order from row 0 upward, and texture rows count from
            // the bottom, so the first argument ends up on top; a gap follows every texture except
            // the first. E.g. three 100-row textures fill rows 0-99, gap 100-114, 115-214, gap
            // 215-229, 230-329, for 330 rows in all.
            foreach (var texture in textures2D.Reverse())
            {
                for (int j = 0; j < texture.height; j++)
                {
                    for (int i = 0; i < result.width; i++)
                    {
                        var color = texture.GetPixel(i, j);
                        result.SetPixel(i, height, color);
                    }

                    height++;
                }

                if (texture == firstTexture)
                {
                    continue;
                }

                DrawSpace(result, 15, ref height);
            }

            // Apply uploads the written pixels to the GPU; without it the combined texture would
            // not show them.
            result.Apply();
        }

        public static Texture2D CreateNewSizeTexture(Texture2D original, int width)
        {
            // Keeps the aspect ratio: e.g. a 200x100 original at width 50 gives height round(50 /
            // 200 * 100) = 25.
            var height = Mathf.RoundToInt(width / (float) original.width * original.height);
            var t = Resize(original, width, height);
            return t;
        }

        public static Texture2D Resize(Texture2D source, int newWidth, int newHeight, FilterMode filterMode = FilterMode.Point)
        {
            source.filterMode = filterMode;
            // The temporary render texture is released at the end, and RenderTexture.active is reset
            // only after reading pixels.
            RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
            rt.filterMode = filterMode;
            RenderTexture.active = rt;
            Graphics.Blit(source, rt);
            var nTex = new Texture2D(newWidth, newHeight);
            nTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
            nTex.Apply();
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(rt);
            return nTex;
        }

        public static Texture2D ScaleTexture(Texture2D source, float targetWidth, float targetHeight)
        {
            // Keeps these four formats and uses ARGB32 for any other, then samples the source
            // bilinearly at each target pixel's normalized position, e.g. x = 10 in a 40-wide
            // result samples u = 0.25.
            TextureFormat format = source.format;
            switch (format)
            {
                case TextureFormat.Alpha8:
                case TextureFormat.RGB24:
                case TextureFormat.RGBA32:
                case TextureFormat.ARGB32:
                    break;
                default:
                    format = TextureFormat.ARGB32;
                    break;
            }

            Texture2D result = new Texture2D((int) targetWidth, (int) targetHeight, format, false);
            float incX = (1.0f / (targetWidth));
            float incY = (1.0f / (targetHeight));
            for (int y = 0; y < result.height; ++y)
            {
                for (int x = 0; x < result.width; ++x)
                {
                    Color newColor = source.GetPixelBilinear((float) x / result.width,
                        (float) y / result.height);
                    result.SetPixel(x, y, newColor);
                }
            }

            result.Apply();
            return result;
        }

        public static bool HasAlpha(Color[] aColors)
        {
            for (int i = 0; i < aColors.Length; i++)
            {
                // Stops at the first pixel with alpha below 1; an empty array gives false.
                if (aColors[i].a < 1f) return true;
            }

            return false;
        }

        public static bool HasAlpha(this Texture2D aTex)
        {
            // Reads every pixel of the texture, so it needs a readable texture.
            return HasAlpha(aTex.GetPixels());
        }
    }
}
