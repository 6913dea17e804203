/*
 * Applies a multi-stop gradient at an angle to an Image by supplying the material it renders with.
 * GetModifiedMaterial copies the base material onto the "UI/ComplexGradientColor" shader.
 * SetAllDirty then uploads the gradient's color and alpha keys, picks shader keywords by key
 * count, and passes a pivot and a rotation matrix taken from the sprite's place in its texture.
 * Enabling and disabling mark the material dirty so it is requested again, and disabling destroys
 * the cached copy.
 */
namespace UI.Helper
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [ExecuteInEditMode]
    [RequireComponent(typeof (Image))]
    public class ComplexGradientColor : UIBehaviour, IMaterialModifier
    {
        const string ShaderName = "UI/ComplexGradientColor";

        [SerializeField]
        private Gradient _color;
        [SerializeField, Range(0, 360)]
        private float _angle;

        /// <summary>
        /// x and y are the sprite rect's centre over the texture size, z is the rect's left edge
        /// over the texture width, and w is the texture width over the rect width.
        /// </summary>
        private Vector4 _pivot;
        private Image m_Graphic;
        private Material m_RenderMaterial;

        private Image graphic
        {
            get
            {
                if (m_Graphic == null)
                {
                    m_Graphic = GetComponent<Image>();
                }
                return m_Graphic;
            }
        }

        public Material GetModifiedMaterial(Material baseMaterial)
        {
            if (!IsActive())
            {
                return baseMaterial;
            }

            // A new material is built on every call; the previous one is destroyed first.
            ClearCachedMaterial();
            // The copy keeps the base material's properties but uses the gradient shader;
            // HideAndDontSave keeps it out of the hierarchy and out of saved scenes.
            m_RenderMaterial = new Material(baseMaterial)
            {
                name = string.Format("Gradient  ({0})", baseMaterial.name),
                hideFlags = HideFlags.HideAndDontSave,
                shader = Shader.Find(ShaderName),
            };

            SetAllDirty();

            return m_RenderMaterial;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            NotifyGradientColorChanged();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ClearCachedMaterial();
            NotifyGradientColorChanged();
        }

        void SetAllDirty()
        {
            if (m_RenderMaterial == null)
            {
                return;
            }

            // Each color key is packed as (r, g, b, time); the loop logs an error and stops once
            // the list holds more than 16 entries.
            GradientColorKey[] colors = _color.colorKeys;
            var vectors = ListPool<Vector4>.Get();
            foreach (var key in colors)
            {
                Vector4 color = key.color;
                color.w = key.time;
                vectors.Add(color);
                if(vectors.Count > 16)
                {
                    Debug.LogError("ComplexGradient:: Max support 16 item!!!");
                    break;
                }
            }
            m_RenderMaterial.SetVectorArray("_colors", vectors);
            m_RenderMaterial.SetInt("_colorsCount", vectors.Count);
            // More than two keys selects MULTI, exactly two selects TWO, and fewer selects NONE;
            // the alpha keys below follow the same rule.
            if(vectors.Count > 2)
            {
                m_RenderMaterial.EnableKeyword("MULTI_GRADIENT_COLOR");
            }
            else if(vectors.Count == 2)
            {
                m_RenderMaterial.EnableKeyword("TWO_GRADIENT_COLOR");
            }
            else
            {
                m_RenderMaterial.EnableKeyword("NONE_GRADIENT_COLOR");
            }

            // The pooled list is reused for alpha keys stored as (alpha, time) with z and w at
            // zero, and is released only after both arrays are uploaded.
            vectors.Clear();
            GradientAlphaKey[] alphas = _color.alphaKeys;
            foreach (var key in alphas)
            {
                vectors.Add(new Vector2(key.alpha, key.time));
                if (vectors.Count > 16)
                {
                    Debug.LogError("ComplexGradient:: Max support 16 item!!!");
                    break;
                }
            }
            m_RenderMaterial.SetVectorArray("_alphas", vectors);
            m_RenderMaterial.SetInt("_alphasCount", vectors.Count);
            if (vectors.Count > 2)
            {
                m_RenderMaterial.EnableKeyword("MULTI_GRADIENT_ALPHA");
            }
            else if (vectors.Count == 2)
            {
                m_RenderMaterial.EnableKeyword("TWO_GRADIENT_ALPHA");
            }
            else
            {
                m_RenderMaterial.EnableKeyword("NONE_GRADIENT_ALPHA");
            }
            ListPool<Vector4>.Release(vectors);

            float aspectRatio;
            Vector2 textureScale;
            Sprite sprite = graphic.sprite;
            if (sprite == null)
            {
                _pivot = new Vector4(0.5f, 0.5f, 0, 1f);
                aspectRatio = 1f;
                textureScale = Vector2.one;
            }
            else
            {
                // Example: a 256-wide sprite at x 128 in a 512-wide texture gives pivot.x 0.5, z
                // 0.25, w 2 and textureScale.x 0.5.
                _pivot = sprite.rect.center;
                _pivot = new Vector4(_pivot.x / sprite.texture.width,
                    _pivot.y / sprite.texture.height,
                    sprite.rect.x / sprite.texture.width,
                    sprite.texture.width / sprite.rect.width);
                aspectRatio = (float)sprite.texture.height / sprite.texture.width;
                textureScale = new Vector2(sprite.rect.width / sprite.texture.width, 1f);
            }
            m_RenderMaterial.SetVector("_pivot", _pivot);

            float rad = _angle * Mathf.Deg2Rad;
            float cosVal = Mathf.Cos(rad);
            float sinVal = Mathf.Sin(rad);
            // Matrix4x4 takes columns: the first two rotate by _angle, scaled by textureScale,
            // with the x terms divided by the aspect ratio; the last places the pivot. At 0
            // degrees with no sprite, the last column is (0.5, 0.5, 1, 1).
            var matrix = new Matrix4x4(new Vector4(textureScale.x * cosVal / aspectRatio, textureScale.x * -sinVal, 0, 0),
                        new Vector4(textureScale.y * sinVal / aspectRatio, textureScale.y * cosVal, 0, 0),
                        new Vector4(0, 0, 1f, 0),
                        new Vector4(_pivot.x / aspectRatio, _pivot.y, 1, 1));
            m_RenderMaterial.SetMatrix("_rotationM", matrix);
        }

        /// <summary>
        /// SetMaterialDirty makes the Graphic rebuild its material, which calls GetModifiedMaterial
        /// again.
        /// </summary>
        void NotifyGradientColorChanged()
        {
            if (graphic != null)
            {
                graphic.SetMaterialDirty();
            }
        }

        /// <summary>
        /// Destroy is used in play mode and DestroyImmediate in edit mode, where this component
        /// also runs and deferred destruction is unavailable.
        /// </summary>
        void ClearCachedMaterial()
        {
            if (m_RenderMaterial != null)
            {
                if (Application.isPlaying)
                {
                    Destroy(m_RenderMaterial);
                }
                else
                {
                    DestroyImmediate(m_RenderMaterial);
                }
            }
            m_RenderMaterial = null;
        }
    }
}
