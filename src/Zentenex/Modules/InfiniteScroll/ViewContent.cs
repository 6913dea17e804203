/*
 * Wraps a scroll content RectTransform and reads its parent viewport's world corners on demand.
 */
using UnityEngine;

namespace Zentenex.Modules.InfiniteScroll
{
    public sealed class ViewContent
    {
        private readonly Vector3[] _corners = new Vector3[4];
        public readonly RectTransform RectTransform;
        private readonly RectTransform ViewPort;

        public ViewContent(RectTransform rectTransform)
        {
            RectTransform = rectTransform;
            ViewPort = (RectTransform) rectTransform.parent;
        }

        public Vector3[] CurrentCorners
        {
            get
            {
                // Returns the same array each time, refilled on every read.
                ViewPort.GetWorldCorners(_corners);
                return _corners;
            }
        }

    }
}
