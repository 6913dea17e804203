/*
 * Adapts a UI RectTransform to IUniformSize, using sizeDelta both to read and to write the size.
 * sizeDelta matches the real rect size only when the anchors coincide; with stretched anchors it
 * is the difference from the anchor area.
 */
using Assets.Scripts.Adapters.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Adapters.Rect
{
    public struct UiRectTransform : IUniformSize
    {
        private readonly RectTransform _rectTransform;

        public UiRectTransform(RectTransform rectTransform)
        {
            _rectTransform = rectTransform;
        }

        public bool isNull => this._rectTransform == null;
        public Transform Parant => _rectTransform.parent;

        public Vector3 Position
        {
            get => _rectTransform.position;
            set => _rectTransform.position = value;
        }

        public Vector2 Size => _rectTransform.sizeDelta;

        public bool CanChangeSize => true;

        public float Width => Size.x;
        public float Height => Size.y;

        public void ChangeSize(Vector2 newSize) => _rectTransform.sizeDelta = newSize;
    }
}
