/*
 * A LayoutElement whose preferred width and height become the sum of its children's layout sizes
 * whenever children change or it is enabled. An axis is recalculated only while its preferred
 * value is zero or more, so an unset value of -1 stays unset. Each active child with an
 * ILayoutElement adds the larger of its min and preferred size, clamped at 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Extensions
{
    [ExecuteInEditMode]
    [RequireComponent(typeof (RectTransform))]
    public class ContentSizeLayoutElement : LayoutElement
    {
        [SerializeField]
        [HideInInspector]
        private RectTransform _rectTransform;
        
        /// <summary>
        /// Lazily caches the transform cast in a hidden serialized field.
        /// </summary>
        private RectTransform RectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = (RectTransform) transform;
                }

                return _rectTransform;
            }
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            OnTransformChildrenChanged();
        }
        
        [ContextMenu("Call OnTransformChildrenChanged")]
        private void OnTransformChildrenChanged()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            RectTransform rectTransform = RectTransform;
            Vector2 size = Vector2.zero;
            // Which axes to compute is decided from the current preferred values, before this pass
            // overwrites them.
            Setting setting = new Setting(preferredWidth >= 0, preferredHeight >= 0);

            for (int index = 0; index < rectTransform.childCount; index++)
            {
                Transform child = rectTransform.GetChild(index);

                if (child == transform || !child.gameObject.activeInHierarchy)
                {
                    continue;
                }

                // Children without any ILayoutElement add nothing.
                ILayoutElement layoutElement = child.GetComponent<ILayoutElement>();

                if (layoutElement == null)
                {
                    continue;
                }

                // Example for height: children with preferred 30, and with min 40 and preferred
                // 20, give 30 + 40 = 70.
                size += CalculateSize(layoutElement, setting);
            }
            
            if (setting.IsCalculateHeight)
            {
                preferredHeight = size.y;
            }
            
            if (setting.IsCalculateWidth)
            {
                preferredWidth = size.x;
            }
        }

        private Vector2 CalculateSize(ILayoutElement layoutElement, Setting setting)
        {
            // Mathf.Max with 0 stops a negative min or preferred value from shrinking the sum; an
            // axis that is not being calculated adds 0.
            return new Vector2(setting.IsCalculateWidth ? Mathf.Max(0, Mathf.Max(layoutElement.minWidth, layoutElement.preferredWidth)) : 0, setting.IsCalculateHeight ? Mathf.Max(0, Mathf.Max(layoutElement.minHeight, layoutElement.preferredHeight)) : 0);
        }

        private struct Setting
        {
            public readonly bool IsCalculateHeight;
            public readonly bool IsCalculateWidth;

            public Setting(bool isCalculateWidth, bool isCalculateHeight)
            {
                this = new Setting();
                IsCalculateWidth = isCalculateWidth;
                IsCalculateHeight = isCalculateHeight;
            }
        }
    }
}
