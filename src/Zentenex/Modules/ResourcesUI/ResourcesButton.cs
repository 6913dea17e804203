/*
 * Drives a UI button whose look comes from a sprite category with three sprites, keyed by the
 * prefix plus a state name (BtnNormal, BtnPress, BtnDisable). Pointer and selection callbacks only
 * set flags. Each Update turns those flags and the interactable setting into one of three states,
 * and the state setter fires the matching UnityEvent only when the state actually changes. ReDraw
 * then copies the cached sprite for the current state onto the target image. SetValue checks a
 * category before storing its name, and Init, run from SetValue and OnEnable, builds the sprite
 * cache and sets the state to Normal.
 */
using System;
using System.Collections.Generic;
using SelsaVel.SerializableDictionary;
using Zentenex.Helper;
using Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zentenex.Modules.ResourcesUI
{
    /// <summary>
    /// Also runs in edit mode, so OnEnable's Init and the per-frame redraw update the sprite
    /// outside play mode too.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("UI/ResourcesButton", 16)]
    public class ResourcesButton : UIBehaviour, IResourceSpriteUiContainer,
        IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler,
        ISelectHandler, IDeselectHandler, IPointerDownHandler, IPointerClickHandler
    {
        #region SubClasses and enums

        [Serializable]
        public class ButtonEvent : UnityEvent
        {
        }

        public enum ResourcesButtonStates
        {
            Normal,
            Press,
            Disable
        };

        /// <summary>
        /// Joined with a state name to form sprite keys, e.g. PreFix + Press gives "BtnPress";
        /// ValidateCategory, Init and GetImageIds all build their keys this way.
        /// </summary>
        public const string PreFix = "Btn";

        #endregion

        /// <summary>
        /// The callbacks below write these flags and IsPressed reads them; each flag holds until
        /// its opposite callback arrives.
        /// </summary>
        private bool _pointerInside;
        private bool _pointerDown;
        private bool _hasSelection;

        [SerializeField] private ButtonEvent _onPress;
        [SerializeField] private ButtonEvent _onNormal;
        [SerializeField] private ButtonEvent _onDisable;
        [SerializeField] private ButtonEvent _onClick;

        private Text _btnText;

        /// <summary>
        /// Starts at the enum default, Normal, so the first assignment of Normal in Init equals the
        /// current value and fires no onNormal event.
        /// </summary>
        private ResourcesButtonStates _currentButtonState;

        [SerializeField] private string _categoryResources;
        [SerializeField] private Image _targetImage;

        /// <summary>
        /// Maps each state to its sprite; it stays null until Init succeeds, and ReDraw does
        /// nothing while it is null.
        /// </summary>
        private Dictionary<ResourcesButtonStates, Sprite> _spritesCache;

        /// <summary>
        /// When false, ReDraw leaves the target image's sprite alone, while state changes and their
        /// events still happen.
        /// </summary>
        public bool CanRedraw = true;

        public Image TargetImage
        {
            get { return _targetImage; }
        }

        #region Fiels

        public ButtonEvent onPress
        {
            get { return _onPress; }
            set { _onPress = value; }
        }

        public ButtonEvent onNormal
        {
            get { return _onNormal; }
            set { _onNormal = value; }
        }

        public ButtonEvent onDisable
        {
            get { return _onDisable; }
            set { _onDisable = value; }
        }

        public ButtonEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        /// <summary>
        /// Searches this object and its children for a Text on first use and caches it; if none is
        /// found the field stays null, so every later read searches again.
        /// </summary>
        public Text BtnText
        {
            get
            {
                if (_btnText == null)
                {
                    _btnText = GetComponentInChildren<Text>();
                }

                return _btnText;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Read directly by UpdateSelectionState, where false forces the Disable state ahead of any
        /// pointer input.
        /// </summary>
        [SerializeField] private bool _isInteracteble = true;

        public bool interactable
        {
            get
            {
                return _isInteracteble;
            }

            // Updates the state right away rather than on the next Update, so onDisable or
            // onNormal fire within this assignment.
            set
            {
                _isInteracteble = value;
                UpdateSelectionState();
            }
        }

        public ResourcesButtonStates CurrentButtonState
        {
            get
            {
                return _currentButtonState;
            }

            // Equal values return early, so each event fires once per transition even though
            // Update reassigns the state every frame.
            set
            {
                if (_currentButtonState == value)
                {
                    return;
                }

                _currentButtonState = value;
                switch (_currentButtonState)
                {
                    case ResourcesButtonStates.Normal:
                        OnChangeStateToNormalMessage();
                        break;
                    case ResourcesButtonStates.Press:
                        OnPressMessage();
                        break;
                    case ResourcesButtonStates.Disable:
                        OnDisableMessage();
                        break;
                }
            }
        }

        /// <summary>
        /// Установка категории для кнопки
        /// </summary>
        /// <param name="categoryName">Имя категории</param>
        public void SetValue(string categoryName)
        {
            // An unknown or incomplete category empties the stored name; the old sprite cache
            // remains, but ReDraw returns early on an empty name, so the image keeps its last
            // sprite.
            var category = GetCategory(categoryName);
            if (category == null || !ValidateCategory(category))
            {
                _categoryResources = string.Empty;
                return;
            }

            _categoryResources = categoryName;
            Init();
        }

        /// <summary>
        /// Requires all three state keys, e.g. a category holding only BtnNormal and BtnPress
        /// fails; Init reads these same keys by index.
        /// </summary>
        public static bool ValidateCategory(SpriteCategory category)
        {
            var dic = category.Dictionary;
            return dic.ContainsKey(PreFix + ResourcesButtonStates.Normal) && dic.ContainsKey(PreFix + ResourcesButtonStates.Press) &&
                   dic.ContainsKey(PreFix + ResourcesButtonStates.Disable);
        }

        private SpriteCategory GetCategory(string categoryName)
        {
            // The cast uses 'as', so a category of another type gives null exactly like a missing
            // one.
            var category = ResourcesSystem.ResourcesSystem.GetCategory(categoryName) as SpriteCategory;
            return category;
        }

        /// <summary>
        /// Order matters here: the cache must exist before the state is set and before ReDraw,
        /// which looks up the sprite for the current state.
        /// </summary>
        private void Init()
        {
            if (string.IsNullOrEmpty(_categoryResources))
            {
                return;
            }

            var category = GetCategory(_categoryResources);
            if (category == null)
            {
                // A stored name that no longer resolves disables the component, which also stops
                // its Update.
                enabled = false;
                return;
            }

            var dic = category.Dictionary;
            if (dic == null)
            {
                SyrinoLogger.LogError("ResourceButton:: Init() Dic is null");
                return;
            }

            _spritesCache = new Dictionary<ResourcesButtonStates, Sprite>
            {
                {ResourcesButtonStates.Normal, dic[PreFix + ResourcesButtonStates.Normal]},
                {ResourcesButtonStates.Press, dic[PreFix + ResourcesButtonStates.Press]},
                {ResourcesButtonStates.Disable, dic[PreFix + ResourcesButtonStates.Disable]}
            };

            CurrentButtonState = ResourcesButtonStates.Normal;

            // When the sprite is drawn on a separate image rather than this object's own Image,
            // that image stops being a raycast target so it does not intercept pointer events
            // meant for the button.
            if (_targetImage != null && GetComponent<Image>() != _targetImage)
            {
                _targetImage.raycastTarget = false;
            }

            ReDraw();
        }

        #endregion

        /// <summary>
        /// Перерисовка текстуры в кнопке
        /// </summary>
        [ContextMenu("ReDraw")]
        private void ReDraw()
        {
            // Called every Update; the sprite is assigned only when it differs from the image's
            // current one, so a steady state does not reassign it each frame.
            if (_spritesCache == null || !CanRedraw || _targetImage == null || string.IsNullOrEmpty(_categoryResources))
            {
                return;
            }

            if (_spritesCache[CurrentButtonState] != _targetImage.sprite)
            {
                _targetImage.sprite = _spritesCache[CurrentButtonState];
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Init();
        }

        private void Update()
        {
            // The state is recomputed before redrawing, so the sprite always matches the state
            // decided in the same frame.
            UpdateSelectionState();
            UpdateGraphics();
        }

        private void UpdateGraphics()
        {
            ReDraw();
        }

        #region Messages send

        private void OnClickMessage()
        {
            // Clicks are ignored while not interactable, although pointer flags are still recorded
            // in that state.
            if (interactable && onClick != null)
            {
                onClick.Invoke();
            }
        }

        private void OnPressMessage()
        {
            if (onPress != null)
            {
                onPress.Invoke();
            }
        }

        private void OnChangeStateToNormalMessage()
        {
            if (onNormal != null)
            {
                onNormal.Invoke();
            }
        }

        private void OnDisableMessage()
        {
            if (onDisable != null)
            {
                onDisable.Invoke();
            }
        }
        #endregion

        #region Pointers callbacks

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            _pointerDown = false;
        }

        /// <summary>
        /// Leaving clears only the inside flag, not the down flag, so dragging back in while still
        /// held makes IsPressed true again.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            _pointerInside = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _pointerInside = true;
        }
        

        /// <summary>
        /// Selection alone counts as pressed in IsPressed, so the button shows Press from OnSelect
        /// until OnDeselect regardless of the pointer.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            _hasSelection = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            OnClickMessage();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _hasSelection = false;
        }

        /// <summary>
        /// Like up and click, only the left mouse button sets the pressed flag here.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            _pointerDown = true;
        }


        #endregion

        /// <summary>
        /// Выбор спрайта в соответствии с текущим состоянием кнопки
        /// </summary>
        private void UpdateSelectionState()
        {
            if (!IsActive())
            {
                return;
            }

            if (!_isInteracteble)
            {
                CurrentButtonState = ResourcesButtonStates.Disable;
                return;
            }

            if (IsPressed())
            {
                CurrentButtonState = ResourcesButtonStates.Press;
                return;
            }

            CurrentButtonState = ResourcesButtonStates.Normal;
        }

        /// <summary>
        /// True when selected, or when the pointer is both inside and down; e.g. pressing then
        /// dragging out gives inside false and down true, so false.
        /// </summary>
        protected bool IsPressed()
        {
            if (!IsActive())
            {
                return false;
            }

            return _hasSelection || (_pointerInside && _pointerDown);
        }

        // IResourceSpriteUiContainer
        public SpriteCategory GetSpriteCategory()
        {
            // The button's category lives only as a name in _categoryResources, so no
            // SpriteCategory object is returned here.
            return null;
        }

        public void SetSpriteCategory(SpriteCategory cat)
        {
        }

        public string[] GetImageIds()
        {
            // Lists the three state keys in Normal, Disable, Press order, built with the same
            // prefix that ValidateCategory checks.
            return new[]
            {
                PreFix + ResourcesButtonStates.Normal,
                PreFix + ResourcesButtonStates.Disable,
                PreFix + ResourcesButtonStates.Press
            };
        }
        
    }
} 
