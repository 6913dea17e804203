/*
 * Turns left mouse button presses into OnClick events carrying the release position. A press whose
 * pointer moves beyond a dpi-scaled distance before release raises no event.
 */
using UnityEngine;
using UnityEngine.Events;
using Zentenex.Architecture.BaseClasses;

namespace UI.Events
{
    public class UIEventsCallbackController : InstanceBase<UIEventsCallbackController>
    {
        [SerializeField]
        private bool _isPress = false;
        [SerializeField]
        private Vector2 _beginInputPosition;
        
        [SerializeField]
        private float _dragTreshhold = 5.0f;

        [SerializeField]
        private UnityEventVector2 _onClick;
        
        public UnityEventVector2 OnClick
        {
            get
            {
                // Created lazily, so listeners can be added even when the serialized event was
                // never assigned.
                if (_onClick == null)
                    _onClick = new UnityEventVector2();
                return _onClick;
            }
        }
        
        private void Update()
        {
            // On the release frame the click fires before ValidateDrag runs, so only movement seen
            // on earlier frames can cancel it.
            if (Input.GetMouseButtonDown(0)) BeginPress();
            else if (_isPress && Input.GetMouseButtonUp(0)) CancelPress(false);
            
            ValidateDrag();
        }

        private void ValidateDrag()
        {
            if (!_isPress)
                return;

            // The limit is _dragTreshhold times Screen.dpi pixels, squared for the comparison. For
            // example, 5 at 160 dpi gives 800 pixels, compared as 640000. When Screen.dpi reports
            // 0 the limit is 0, and any movement cancels.
            float sqrTreshhold = _dragTreshhold * Screen.dpi;
            if (Vector2.SqrMagnitude((Vector2)Input.mousePosition - _beginInputPosition) > sqrTreshhold * sqrTreshhold)
                CancelPress(true);
        }
        
        private void BeginPress()
        {
            _isPress = true;
            _beginInputPosition = Input.mousePosition;
        }

        private void CancelPress(bool failed)
        {
            _isPress = false;
            
            if (!failed)
                OnClick.Invoke(Input.mousePosition);
        }
        
        [System.Serializable] public class UnityEventVector2 : UnityEvent<Vector2> { }
    }
}
