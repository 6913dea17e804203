/*
 * Draws a two-color gradient at an angle on a Graphic by supplying the material it renders with.
 * The C1, C2 and Angle setters ignore unchanged values and otherwise mark the material dirty,
 * which makes the Graphic request it again. GetModifiedMaterial then builds a fresh material from
 * the shared "UI/GradientColor" shader and copies the base material's properties in. SetAllDirty
 * writes both colors, the pivot and a rotation matrix. Sprite placement is read only when the
 * Graphic is an Image, and disabling destroys the cached material.
 */
namespace UI.Helper
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    [ExecuteInEditMode]
    [RequireComponent(typeof(MaskableGraphic))]
    public class GradientColor : UIBehaviour, IMaterialModifier
    {
        const string ShaderName = "UI/GradientColor";

        /// <summary>
        /// Looked up once and shared by every instance.
        /// </summary>
        private static Shader _shader;
        private static Shader ShaderInstance
        {
            get
            {
                if(_shader == null)
                {
                    _shader = Shader.Find(ShaderName);
                }
                return _shader;
            }
        }

        [SerializeField]
        private Color _c1;
        public Color C1
        {
            get
            {
                return _c1;
            }
            set
            {
                if (_c1 == value)
                {
                    return;
                }
                _c1 = value;
                NotifyGradientColorChanged();
            }
        }

        [SerializeField]
        private Color _c2;
        public Color C2
        {
            get
            {
                return _c2;
            }
            set
            {
                if (_c2 == value)
                {
                    return;
                }
                _c2 = value;
                NotifyGradientColorChanged();
            }
        }

        [SerializeField, Range(0, 360)]
        private float _angle;
        public float Angle
        {
            get
            {
                return _angle;
            }
            set
            {
                // The comparison uses the value before clamping, so setting 400 stores 360 and
                // notifies.
                if (Mathf.Approximately(_angle, value))
                {
                    return;
                }
                _angle = Mathf.Clamp(value, 0, 360);
                NotifyGradientColorChanged();
            }
        }


        private Graphic m_Graphic;
        private Material m_RenderMaterial;
        /// <summary>
        /// Starting pivot, replaced on every SetAllDirty.
        /// </summary>
        private Vector4 _pivot = new Vector4(0.5f, 0.5f, 0, 0);

        private Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                {
                    m_Graphic = GetComponent<Graphic>();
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

            ClearCachedMaterial();
            // The material is created from the gradient shader and then given the base material's
            // property values, so the result always renders with the gradient shader.
            m_RenderMaterial = new Material(ShaderInstance)
            {
                name = string.Format("Gradient  ({0})", baseMaterial.name),
                hideFlags = HideFlags.HideAndDontSave
            };
            m_RenderMaterial.CopyPropertiesFromMaterial(baseMaterial);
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

            m_RenderMaterial.SetColor("_c1", _c1);
            m_RenderMaterial.SetColor("_c2", _c2);

            // A Graphic that is not an Image, or an Image without a sprite, gets the centred
            // default pivot with aspect ratio and scale of 1.
            var image = graphic as Image;
            float aspectRatio;
            Vector2 textureScale;
            Sprite sprite = image != null ? image.sprite : null;
            if(sprite == null)
            {
                _pivot = new Vector4(.5f, .5f, 0, 1f);
                aspectRatio = 1f;
                textureScale = Vector2.one;
            }
            else
            {
                _pivot = sprite.rect.center;
                _pivot = new Vector4(_pivot.x / sprite.texture.width,
                    _pivot.y / sprite.texture.height,
                    sprite.rect.x / sprite.texture.width,
                    sprite.texture.width / sprite.rect.width);
                aspectRatio = (float)sprite.texture.height / sprite.texture.width;
                // The sprite's share of the texture width: 256 of 512 gives 0.5.
                textureScale = new Vector2(sprite.rect.width / sprite.texture.width, 1f);

            }

            float rad = _angle * Mathf.Deg2Rad;
            float cosVal = Mathf.Cos(rad);
            float sinVal = Mathf.Sin(rad);
            m_RenderMaterial.SetVector("_pivot", _pivot);
            // At 90 degrees with no sprite, cos is 0 and sin is 1, so the first column becomes (0,
            // -1, 0, 0) and the second (1, 0, 0, 0).
            var matrix = new Matrix4x4(new Vector4(textureScale.x * cosVal / aspectRatio, textureScale.x * -sinVal, 0, 0),
                                       new Vector4(textureScale.y * sinVal / aspectRatio, textureScale.y * cosVal, 0, 0),
                                       new Vector4(0, 0, 1f, 0), 
                                       new Vector4(_pivot.x / aspectRatio, _pivot.y, 1, 1));
            m_RenderMaterial.SetMatrix("_rotationM", matrix);
        }

        void NotifyGradientColorChanged()
        {
            if (graphic != null)
            {
                graphic.SetMaterialDirty();
            }
        }

        /// <summary>
        /// DestroyImmediate is used outside play mode because the component also runs in the
        /// editor.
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
