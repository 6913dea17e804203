/*
 * Draws a glow behind this Image using a hidden sibling object that carries an Image and a
 * BoxOutline. Start finds or creates that object, then OnEnable copies this image's sprite, rect
 * and transform onto it and gives it a new glow material. OnEnable returns early until Start has
 * cached the glow parts. Update re-runs the copy when ReloadInNextFrame is set or the source
 * sprite changes. It also pushes the glow settings on every frame, but only when _isUpdateDate is
 * on. OnDisable only hides the glow components.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Extension.ImageGlow
{
    [RequireComponent(typeof (Image))]
    [ExecuteInEditMode]
    public class ImageGlowEffect : MonoBehaviour
    {
        /// <summary>
        /// Format pattern filled with this object's name to name the glow object.
        /// </summary>
        private const string MaskNameGlow = "{0}_ObjectGlow";

        [ColorUsage(true, true, 0f, 8f, 0.125f, 3f)]
        [SerializeField]
        private Color _glowColor = Color.white;
        [Range(0.4f, 3)]
        [SerializeField]
        private float _scaleFactor = 1f;
        [Range(1f, 512)]
        [SerializeField]
        private float _glowSize = 1f;
        [SerializeField]
        private bool _useScaling = false;
        [SerializeField]
        private bool _useAplhaClip = false;
        [Range(0, 255)]
        [SerializeField]
        private int _step = 1;
        [Range(0f, 1f)]
        [SerializeField]
        private float _glowAlpha = 1f;
        [SerializeField]
        private bool _isUpdateDate = false;
        [SerializeField]
        private UnityEngine.Rendering.BlendMode _blendMode = UnityEngine.Rendering.BlendMode.One;

        /// <summary>
        /// Public one-shot flag: Update clears it and repeats the copy step.
        /// </summary>
        public bool ReloadInNextFrame = false;
        
        private BoxOutline _outline;
        private Image _image;
        private RectTransform _rectTransform;
        private Image _currentImage;
        private Sprite _sprite;

        [ContextMenu("ReInit")]
        protected void OnEnable()
        {
            _currentImage = GetComponent<Image>();
            if (_outline == null || _image == null)
            {
                return;
            }
            // Moving the glow to the same parent gives it the same coordinate space. Inserting it
            // at the image's index puts it directly before the image, so it draws behind it. For example, with
            // the image at index 3 the glow goes to 3 and the image shifts to 4.
            _image.transform.SetParent(transform.parent, false);
            var im = transform.GetSiblingIndex();
            // If the glow already sits earlier among the siblings, taking it out shifts this image
            // down one index, so the target is decremented. Example: glow at 1 and image at 3 give
            // target 2, which is still directly before the image.
            if (_image.transform.GetSiblingIndex() < im)
            {
                im--;
            }
            _image.transform.SetSiblingIndex(im);

            // The copied sprite is also stored in _sprite, which Update compares with the source's
            // current sprite to detect a change.
            _image.sprite = _sprite = _currentImage.sprite;
            // The glow image stays untinted; its colour comes from the outline in UpdateDate.
            _image.color = Color.white;
            _image.enabled = true;
            _image.type = _currentImage.type;
            _image.preserveAspect = _currentImage.preserveAspect;
            
            try
            {
                // A new material is created on every call, including each reload triggered from
                // Update.
                _image.material = new Material(Shader.Find("Hidden/UI/GlowImage"));
            }
            catch (Exception e)
            {
                Debug.Log("Can not set material");
            }
            var rectTransform = GetComponent<RectTransform>();
            var currentRectTransform = _rectTransform = _image.GetComponent<RectTransform>();
            currentRectTransform.sizeDelta = rectTransform.sizeDelta;
            currentRectTransform.anchorMax = rectTransform.anchorMax;
            currentRectTransform.anchorMin = rectTransform.anchorMin;
            currentRectTransform.pivot = rectTransform.pivot;
            currentRectTransform.localPosition = rectTransform.localPosition;
            currentRectTransform.localEulerAngles = rectTransform.localEulerAngles;
            // The source scale is copied and, when _useScaling is on, multiplied by _scaleFactor;
            // for example, scale 1 with factor 1.5 gives 1.5.
            var localScale = rectTransform.localScale;
            if (_useScaling)
            {
                localScale *= _scaleFactor;
            }

            currentRectTransform.localScale = localScale;
            _outline.halfSampleCountX = _outline.halfSampleCountY = _step;
            // The blend mode enum is written to the shader's _DstBlend property as an integer.
            _image.material.SetInt("_DstBlend", (int)_blendMode);
            // The glow does not take pointer raycasts.
            _image.raycastTarget = false;
            
            currentRectTransform.ForceUpdateRectTransforms();

            UpdateDate();
        }

        protected void Start()
        {
            if (_outline == null || _image == null)
            {
                var name = String.Format(MaskNameGlow, this.name);
                var subGameObject = transform.Find(name);
                GameObject maskGameObject;
                if (subGameObject == null)
                {
                    // HideAndDontSave keeps the object hidden in the hierarchy and out of saved
                    // scenes; ignoreLayout keeps a parent layout group from positioning or
                    // counting it.
                    maskGameObject = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(BoxOutline), typeof(LayoutElement))
                    {
                        hideFlags = HideFlags.HideAndDontSave
                    };
                    maskGameObject.GetComponent<LayoutElement>().ignoreLayout = true;
                }
                else
                {
                    maskGameObject = subGameObject.gameObject;
                }
                
                _image = maskGameObject.GetComponent<Image>();
                if (_image == null)
                {
                    _image = maskGameObject.AddComponent<Image>();
                }
                _outline = maskGameObject.GetComponent<BoxOutline>();
                if (_outline == null)
                {
                    _outline = maskGameObject.AddComponent<BoxOutline>();
                }
            }

            OnEnable();
        }

        protected void OnDisable()
        {
            SetActive(false);
        }

        private void SetActive(bool value)
        {
            if (_outline != null)
            {
                _outline.enabled = value;
            }

            if (_image != null)
            {
                _image.enabled = value;
            }
        }

        private void Update()
        {
            if (_outline == null || _image == null)
            {
                return;
            }

            // A sprite change counts only while the source image is enabled.
            if (ReloadInNextFrame || (_currentImage.enabled && _sprite != _currentImage.sprite))
            {
                ReloadInNextFrame = false;
                OnEnable();
                return;
            }
            
            // With _isUpdateDate off, the glow settings are applied only when OnEnable runs.
            if (_isUpdateDate)
            {
                UpdateDate();
            }
        }

        private void UpdateDate()
        {
            if (_outline == null || _image == null)
            {
                return;
            }
            
            // A disabled source image hides the glow without destroying it.
            if (!_currentImage.enabled)
            {
                SetActive(false);
            }
            else
            {
                SetActive(true);
                // The outline is offset by _glowSize on x and by minus _glowSize on y.
                _outline.effectDistance = new Vector2(_glowSize, -_glowSize);
                _outline.effectColor = _glowColor;
                _outline.halfSampleCountX = _outline.halfSampleCountY = _step;
                _image.material.SetFloat("_Alpha", _glowAlpha);
                _image.material.SetFloat("_UseUIAlphaClip", _useAplhaClip ? 1f : 0f);
                // Keeps the glow at the source's local position on each update.
                _rectTransform.localPosition = transform.localPosition;
            }
        }
    }
    
}
