/*
 * Builds a texture of horizontal colour bands from ordered stops and shows it on the RawImage.
 * SetImage creates a new 512×1 texture, fills one band for each entry in _colors and assigns the
 * texture. It can also match this image's width to _sizeTarget. Start, the context menu and
 * SetColors all rebuild through it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Extensions
{
    [RequireComponent(typeof(RawImage))]
    public class MultiCollorImage : MonoBehaviour
    {
        [SerializeField] private RectTransform _sizeTarget;
        /// <summary>
        /// Each Position is a cumulative stop in the range 0–1 that marks where its colour band
        /// ends; stops are read in array order.
        /// </summary>
        [SerializeField] private ColorPosition[] _colors;
        private RawImage image;

        [ContextMenu("Start")]
        public void Start()
        {
            SetImage();
        }

        private void SetImage()
        {
            if (image == null)
            {
                image = GetComponent<RawImage>();
            }

            var count = 0f;
            foreach (var item in _colors)
            {
                count += item.Position;
            }

            var start = 0f;
            var tex = new Texture2D(512, 1, GetFormat(), false)
            { hideFlags = HideFlags.DontSaveInBuild };
            tex.wrapMode = TextureWrapMode.Clamp;
            // Point filtering keeps hard edges between bands instead of blending neighbouring
            // colours.
            tex.filterMode = FilterMode.Point;

            var l = 0;
            for (int i = 0; i < _colors.Length; i++)
            {
                var item = _colors[i];
                var offset = item.Position;
                if (i > 0)
                {
                    offset -= _colors[i - 1].Position;
                }
                // Band width is the gap from the previous stop, scaled to 512 pixels. Stops 0.25,
                // 0.75 and 1 give widths 128, 256 and 128, filling x 0–127, 128–383 and 384–511.
                var width = Mathf.CeilToInt(tex.width * offset);
                start += width;
                SetPixels(tex, l, 0, width, tex.height, item.Color);
                l += width;
            }

            tex.Apply();

            image.texture = tex;

            if (_sizeTarget != null)
            {
                image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _sizeTarget.rect.size.x);
            }
        }

        private void SetPixels(Texture2D texture, int x, int y, int width, int height, Color color)
        {
            for (int i = x; i < x + width; i++)
            {
                if (i > texture.width) return;
                for (int j = y; j < y + height; j++)
                {
                    if (j > texture.height) continue;
                    texture.SetPixel(i, j, color);
                }
            }
        }

        private TextureFormat GetFormat()
        {
            return TextureFormat.ARGB32;
        }

        public void SetColors(ColorPosition[] color)
        {
            _colors = color;
            SetImage();
        }


        [System.Serializable]
        public struct ColorPosition
        {
            [Range(0f, 1f)]
            public float Position;
            public Color Color;
        }
    }
}
