/*
 * Turns a single touch into press, drag and release calls on objects implementing IUseInput3D.
 * Update polls each frame: a touch that begins off the UI triggers a raycast against Layers, and
 * the nearest hit carrying IUseInput3D becomes the dragged object. While it is held, every
 * registered receiver is moved to the LayersNotUsed layer and the input layer transform is moved
 * to the hit height, so later raycasts with Layers skip the receivers. Each frame the dragged
 * object gets the pointer's screen position, and OnEndDrug notifies it and restores receivers when
 * the finger lifts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.InputSystem3D
{
    public class Input3DController : InstanceBase<Input3DController>
    {
        public class PositionDic {
            /// <summary>
            /// Screen is kept as a Vector2, so the depth z from WorldToScreenPoint is dropped.
            /// </summary>
            public Vector2 Screen { get; private set; }
            public Vector3 World { get; private set; }
            public Ray Ray { get; private set; }

            internal void Update(Vector2 screen, Vector3 world, Ray ray) {
                Screen = screen;
                World = world;
                Ray = ray;
            }

            internal void Clear() {
                Screen = Vector2.zero;
                World = Vector3.zero;
            }
        }
        public LayerMask Layers;
        public LayerMask LayersNotUsed;
        public readonly PositionDic CurrentPosition = new PositionDic();
        public bool IsDebug;

        private static readonly List<int> _tmpIntArray = new List<int>(32);
        public Vector3 LastWorldPoint { get; private set; }
        private bool _isDown;
        private IUseInput3D _drugObject;
        private int _currentTouch = -1;
        private int _currentTouchId = -1;
        /// <summary>
        /// Lists the set bit positions of a layer mask in ascending order, e.g. a mask with layers
        /// 5 and 9 gives [5, 9]. Callers use element [0], so Layers and LayersNotUsed must each
        /// have at least one bit set.
        /// </summary>
        private static int[] GetMaskIndices(LayerMask aMask)
        {
            _tmpIntArray.Clear();
            for (var i = 0; i < 32; i++)
            {
                if ((aMask.value & (1 << i)) > 0)
                {
                    _tmpIntArray.Add(i);
                }
            }
            return _tmpIntArray.ToArray();
        }
        private readonly LinkedList<IUseInput3D> _receivers = new LinkedList<IUseInput3D>();
        private Transform _inputLayer;
        private Vector3 _normalInputLayerPosition;

        private bool _avaibleInputLayer;

        /// <summary>
        /// Setting true restores the input layer to its saved position and puts all receivers on
        /// the first Layers layer; false moves them to the first LayersNotUsed layer so raycasts
        /// against Layers skip them. The flag is stored even when no input layer is set, but the
        /// receivers then stay untouched.
        /// </summary>
        private bool AvaibleInputLayer
        {
            get { return _avaibleInputLayer; }
            set
            {
                _avaibleInputLayer = value;
                if (_inputLayer == null)
                    return;
                if (value)
                {
                    _inputLayer.position = _normalInputLayerPosition;
                    foreach (var receiver in _receivers)
                    {
                        receiver.gameObject.layer = GetMaskIndices(Layers.value)[0];
                            //Only one layer allowed for input
                    }
                }
                else
                {
                    foreach (var receiver in _receivers)
                    {
                        receiver.gameObject.layer = GetMaskIndices(LayersNotUsed.value)[0];
                            //Only one layer allowed for input
                    }
                }
            }
        }

        private Vector3 GetCurrentPosition
        {
            get
            {
                Touch result;
                // Uses the tracked finger's position while a touch press is active, else the mouse
                // position.
                if (_currentTouch != -1 && GetTouchById(_currentTouchId, out result))
                    return result.position;
                return Input.mousePosition;
            }
        }

        private bool GetTouchById(int touchId, out Touch result)
        {
            if (_currentTouch == -1)
            {
                result = new Touch();
                return false;
            }
            var count = Input.touchCount;
            // Touch indices can shift as other fingers lift, so the stored index is tried first
            // and, if its fingerId no longer matches, every touch is scanned.
            if (_currentTouch < count)
            {
                var fastResult = Input.GetTouch(_currentTouch);
                if (fastResult.fingerId == touchId)
                {
                    result = fastResult;
                    return true;
                }
            }

            for (var i = 0; i < count; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.fingerId == touchId)
                {
                    result = touch;
                    return true;
                }
            }
            result = new Touch();
            return false;
        }

        public Camera Camera
        {
            get { return Camera.main; }
        }

        public void UpdateLayer(Transform layer)
        {
            _inputLayer = layer;
            _normalInputLayerPosition = _inputLayer.position;
        }

        private void Start()
        {
            AvaibleInputLayer = true;
            SceneSwitcher.Execute(() =>
            {
                var sceneSwitcher = SceneSwitcher.Instance;
                sceneSwitcher.SceneSwitched -= OnSceneSwich;
                sceneSwitcher.SceneSwitched += OnSceneSwich;
            });
            CurrentPosition.Clear();

        }

        private void OnSceneSwich(SceneSwitcher.Scene scene)
        {
            _drugObject = null;
        }

        public void Subscribe(IUseInput3D receiver)
        {
            if (!_receivers.Contains(receiver))
            {
                // A receiver joining mid-drag goes straight to LayersNotUsed, matching the others.
                receiver.gameObject.layer = GetMaskIndices(_avaibleInputLayer ? Layers : LayersNotUsed)[0];
                _receivers.AddLast(receiver);
            }
        }
        public void Unsubscribe(IUseInput3D receiver)
        {
            if (_receivers.Contains(receiver))
            {
                _receivers.Remove(receiver);
            }
        }

        private void Update()
        {
            // Input is ignored until an input layer is registered and while a scene switch is in
            // progress.
            if (_inputLayer == null || !SceneSwitcher.IsInitialized || SceneSwitcher.Instance.IsSceneSwitching)
                return;
            var eventSystem = EventSystem.current;
            if (!_isDown)
            {
                if (eventSystem == null || !eventSystem.enabled)
                    return;

                // A press starts only from a touch in its Began phase that is not over a UI
                // object; with no touches, a mouse click starts nothing.
                if (Input.GetMouseButtonDown(0))
                {
                    var touchCount = Input.touchCount;
                    for (var i = 0; i < touchCount; i++)
                    {
                        var touch = Input.GetTouch(i);
                        if (touch.phase != TouchPhase.Began || eventSystem.IsPointerOverGameObject(touch.fingerId))
                            continue;
                        _currentTouch = i;
                        _currentTouchId = touch.fingerId;
                        ActivateDown();
                        break;
                    }
                }
                return;
            }

            if (_currentTouchId == -1)
            {
                return;
            }

            Touch t;
            // A lost or ended finger ends the drag; until an object is grabbed, each frame retries
            // the raycast.
            if (GetTouchById(_currentTouchId, out t) && t.phase != TouchPhase.Ended)
            {
                if (_drugObject == null || _drugObject.IsDestroy)
                {
                    TryCallRaycast();
                }
                else
                {
                    _drugObject.OnInputPress(GetDelta());
                }
            }
            else
            {
                OnEndDrug();
            }
        }

        private void ActivateDown()
        {
            _isDown = true;
            // Grabs right away if a raycast finds a receiver; otherwise Update keeps retrying
            // while the finger stays down.
            if (_drugObject == null || _drugObject.IsDestroy)
            {
                TryCallRaycast();
            }
        }
        private void OnEndDrug()
        {
            if (!_isDown)
                return;
            _isDown = false;
            if (_drugObject != null && !_drugObject.IsDestroy)
            {
                _drugObject.OnInputEnd(GetDelta());
            }
            AvaibleInputLayer = true;
            _drugObject = null;
            _currentTouch = -1;
            _currentTouchId = -1;
        }

        public static void SetActive(bool value)
        {
        }

        private Vector3 GetDelta()
        {
            Ray ray;
            // With no active touch the last stored ray is reused; otherwise a fresh ray is cast
            // from the finger.
            if (_currentTouch == -1)
            {
                ray = CurrentPosition.Ray;
            }
            else
            {
                //не работает без этого.отличаются каждый вызов...
                ray = Camera.main.ScreenPointToRay(GetCurrentPosition);
            }

            RaycastHit hit;
            // Does the ray intersect any objects which are in the player layer.
            if (Physics.Raycast(ray, out hit, float.MaxValue, Layers))
            {
                // Returns the hit point in screen coordinates, not a difference between frames;
                // e.g. a hit projecting to (300, 200, 8) returns (300, 200, 0).
                CurrentPosition.Update(GetCorrectPoint(hit.point), hit.point, ray);
                LastWorldPoint = hit.point;
                return CurrentPosition.Screen;
            }
            // A miss while holding an object keeps the previous screen position; a miss with
            // nothing held clears it and yields zero.
            if (_drugObject != null && !_drugObject.IsDestroy)
            {
                return CurrentPosition.Screen;
            }
            CurrentPosition.Clear();
            return Vector3.zero;
        }

        private void TryCallRaycast()
        {
            var ray = Camera.main.ScreenPointToRay(GetCurrentPosition);
            RaycastHit hit;
            // Does the ray intersect any objects which are in the player layer.
            if (Physics.Raycast(ray, out hit, float.MaxValue, Layers))
            {
                // The component must sit on the hit transform itself; a hit without IUseInput3D
                // grabs nothing.
                var drugObject = hit.transform.GetComponent(typeof (IUseInput3D));
                if (drugObject == null) return;
                AvaibleInputLayer = false;

                // Only y changes, so the input layer moves to the grabbed point's height while
                // keeping its x and z.
                var p = _inputLayer.position;
                p.y = hit.point.y;
                _inputLayer.position = p;

                _drugObject = (IUseInput3D) drugObject;
                CurrentPosition.Update(GetCorrectPoint(hit.point), hit.point, ray);
                _drugObject.OnInputBegin(CurrentPosition.Screen);
            }
        }
        public Vector3 GetCorrectPoint(Vector3 point)
        {
            return Camera.WorldToScreenPoint(point);
        }
        /// <summary>
        /// Lets other code end a press as if the finger lifted, including the final OnInputEnd.
        /// </summary>
        internal void CancelPress()
        {
            OnEndDrug();
        }
    }
}
