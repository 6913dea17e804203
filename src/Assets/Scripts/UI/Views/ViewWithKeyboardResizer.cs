using System;
using UnityEngine;

namespace Assets.Scripts.UI.Views
{
    /// <summary>
    /// Lifts the bottom edge of a view above the on-screen keyboard while it is open, and tells
    /// listeners when the keyboard appears or goes away.
    /// </summary>
    public class ViewWithKeyboardResizer : MonoBehaviour
    {
        [SerializeField] private RectTransform _resizedRect;
        [SerializeField] private Canvas _canvas;

        private float _offsetMinYOnStart;
        private bool _isKeyboardVisible;

        public event Action<bool> OnKeyboardVisibilityChangeEvent;

        /// <summary>
        /// Height of the open keyboard in the canvas' units; zero while it is closed.
        /// </summary>
        public float KeyboardHeight { get; private set; }

        private void Awake()
        {
            if (_resizedRect == null)
                _resizedRect = transform as RectTransform;
            if (_canvas == null)
                _canvas = GetComponentInParent<Canvas>();
            if (_resizedRect != null)
                _offsetMinYOnStart = _resizedRect.offsetMin.y;
        }

        private void Update()
        {
            bool isVisible = TouchScreenKeyboard.visible;
            float height = isVisible ? ToCanvasUnits(TouchScreenKeyboard.area.height) : 0f;

            if (isVisible == _isKeyboardVisible && Mathf.Approximately(height, KeyboardHeight))
                return;

            KeyboardHeight = height;
            if (_resizedRect != null)
                _resizedRect.offsetMin = new Vector2(_resizedRect.offsetMin.x, _offsetMinYOnStart + height);

            if (isVisible != _isKeyboardVisible)
            {
                _isKeyboardVisible = isVisible;
                OnKeyboardVisibilityChangeEvent?.Invoke(isVisible);
            }
        }

        private float ToCanvasUnits(float pixels)
        {
            float scale = _canvas != null ? _canvas.scaleFactor : 1f;
            return scale > 0f ? pixels / scale : pixels;
        }
    }
}
