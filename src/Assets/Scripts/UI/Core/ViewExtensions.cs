/*
 * Extension methods that grow the nearest SizeFitter among a view's parents by a height. Two
 * overloads use the view's own RectTransform height, and the third uses a separate content
 * RectTransform. Each does nothing when no SizeFitter is found.
 */
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI;
using Zentenex.Architecture.MVVM;
using UnityEngine;

namespace Assets.Scripts.UI.Core {
    internal static class ViewExtensions {
        public static void ExpandParent(this MonoBehaviour view) {
            SizeFitter sizeFitter = view.GetComponentInParent<SizeFitter>();
            // The direct cast throws InvalidCastException for a plain Transform, so these
            // overloads expect views on UI objects.
            RectTransform rt = (RectTransform)view.transform;

            if (sizeFitter != null && rt != null) {
                // sizeDelta.y is the height only when the anchors don't stretch vertically; with
                // stretched anchors it is the offset from the anchored height.
                sizeFitter.ExpandHeight(rt.sizeDelta.y);
            }
        }

        public static void ExpandParent<T>(this View<T> view) where T : ModelView {
            SizeFitter sizeFitter = view.GetComponentInParent<SizeFitter>();
            RectTransform rt = (RectTransform)view.transform;

            if (sizeFitter != null && rt != null) {
                sizeFitter.ExpandHeight(rt.sizeDelta.y);
            }
        }

        /// <summary>
        /// Passes the content's height, so the view's own transform is never read and need not be a
        /// RectTransform.
        /// </summary>
        public static void ExpandParent<T>(this View<T> view, RectTransform content) where T : ModelView {
            SizeFitter sizeFitter = view.GetComponentInParent<SizeFitter>();

            if (sizeFitter != null && content != null) {
                sizeFitter.ExpandHeight(content.sizeDelta.y);
            }
        }
    }
}
