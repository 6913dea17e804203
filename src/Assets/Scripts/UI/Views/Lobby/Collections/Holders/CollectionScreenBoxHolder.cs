/*
 * Sizes and tints one collection box in a variable-height scroll list. SetData reads the player's
 * saved state for the collection and shows or hides the glass overlay, the lock block and the
 * availability label, with a matching color set. It then stretches the content and the holder by a
 * bottom padding. GetSize repeats the same padding formula from a SettingSize value, so it reports
 * the height SetData applies when both get the same size and show flag.
 */
using System;
using Zentenex.Modules.InfiniteScroll;
using Assets.Scripts.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Holders
{
    public class CollectionScreenBoxHolder : ViewHolder
    {
        [SerializeField]
        private RectTransform _content;
        /// <summary>
        /// Filled lazily in SetData. NonSerialized keeps it out of Unity's saved data.
        /// </summary>
        [NonSerialized]
        private RectTransform _rectTransform;
        [SerializeField]
        private CanvasGroup _isGlassCanvasGroup;
        [SerializeField]
        private GameObject _lockedBlock;
        [SerializeField]
        private Text _lockedCondition;
        [SerializeField]
        private Image _glassBackground;
        [SerializeField]
        private Image _glassBorder;
        [SerializeField]
        private Image[] _glassSeparator;
        [SerializeField]
        private Image _glassSeparatorGlow;
        [SerializeField]
        private Image[] _glassGlares;
        [SerializeField]
        private Image[] _glassGlows;
        [SerializeField]
        private Text _avaliableLabel;

        /// <summary>
        /// Color sets passed to SetColors. The type is declared in CollectionScreenHolder, which
        /// picks between its own sets with the same rules.
        /// </summary>
        [SerializeField]
        private CollectionScreenHolder.ColorState _lockedColors;
        [SerializeField]
        private CollectionScreenHolder.ColorState _notAvaliableColors;
        [SerializeField]
        private CollectionScreenHolder.ColorState _lockedAndNotAvaliableColors;

        /// <summary>
        /// Base height of the holder. The bottom padding from SetData or GetSize is added on top of
        /// it.
        /// </summary>
        [SerializeField]
        private float _defHight = 80;
        [SerializeField]
        private float _minBottomOffset = 50;
        [SerializeField]
        private float _minSize = 1200;

        public void SetData(float size, ref Collection collection)
        {
            // A missing profile entry makes all three flags false. canAddToSize is then true, and
            // the box shows as glass with the not-available colors.
            var profCollection = PlayerData.PlayerDataStorage.Collection.GetCollection(collection.Key);

            bool isCompleted = profCollection is not null && profCollection.IsComplete;
            bool isActive = profCollection is not null && profCollection.IsActive;
            bool isLocked = profCollection is not null && profCollection.IsLocked;
            // Padding is added only to unfinished collections that are locked or not active.
            bool canAddToSize = !isCompleted && (isLocked || !isActive);

            // For a completed collection, only the glass group's alpha is changed here.
            if (isCompleted)
            {
                _isGlassCanvasGroup.alpha = 0;
            }
            else
            {
                _isGlassCanvasGroup.alpha = isLocked || !isActive ? 1 : 0;
                _lockedBlock.SetActive(isLocked);

                if (isLocked)
                {
                    string condition = collection.ConditionMessage;
                    _lockedCondition.text = condition;
                }

                _avaliableLabel.enabled = !isActive;

                // Locked and inactive together has its own color set, and locked alone uses the
                // locked colors. Every other unfinished case uses the not-available colors.
                if (isLocked && !isActive)
                    SetColors(_lockedAndNotAvaliableColors);
                else if (isLocked)
                    SetColors(_lockedColors);
                else
                    SetColors(_notAvaliableColors);
            }
            // With _minSize 1200 and _minBottomOffset 50, a size of 900 gives a bottom of 300, and
            // a size of 1500 gives -300, raised to 50. Boxes that take no padding get 0.
            float bottom = canAddToSize ? Mathf.Max(_minBottomOffset, _minSize - size) : 0;
            size += bottom;
            // The content keeps its width, takes the padded height (1200 in the 900 example) and
            // is pushed down by the padding.
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, size);
            _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, -bottom);

            if (_rectTransform == null)
                _rectTransform = (RectTransform)transform;

            // The holder grows by the same padding: 80 + 300 = 380 in the 900 example, or just
            // _defHight when no padding applies.
            _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, _defHight + bottom);
        }

        private void SetColors(CollectionScreenHolder.ColorState state)
        {
            var list = _glassGlares;
            foreach (var glown in list)
                glown.color = state.Glare;

            list = _glassSeparator;
            foreach (var separ in list)
                separ.color = state.Separator;

            list = _glassGlows;
            foreach (var separ in list)
                separ.color = state.Glow;

            _avaliableLabel.color = state.AvaliableLabel;
            _glassBackground.color = state.Fon;
            _glassBorder.color = state.Border;
            _glassSeparatorGlow.color = state.SeparatorGlow;
        }

        /// <summary>
        /// Mirrors SetData's height: IsShow false gives only _defHight, otherwise the same
        /// max(_minBottomOffset, _minSize - Size) padding is added. value must be a SettingSize;
        /// any other type makes the cast throw.
        /// </summary>
        public override float GetSize(object value, RectTransform viewRect, int axis)
        {
            var val = (SettingSize)value;
            if (!val.IsShow)
                return _defHight;

            var bottom = Mathf.Max(_minBottomOffset, _minSize - val.Size);
            return _defHight + bottom;
        }

        public override bool IsVariableSize => true;

        /// <summary>
        /// Input for GetSize: the content size and whether the bottom padding applies.
        /// </summary>
        public class SettingSize
        {
            public readonly float Size;
            public readonly bool IsShow;

            public SettingSize(float size, bool isShow)
            {
                Size = size;
                IsShow = isShow;
            }
        }
    }
}
