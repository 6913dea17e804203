/*
 * Routes clicks and pointer hit tests for UI areas grouped by a content type string. Each instance
 * registers its own rectangle test under CurrentContentType in Awake and removes it in OnDestroy.
 * Any code can register click callbacks per type through the static AddLisener overloads. A click
 * on an instance fires every callback for its type, parameterless ones first, unless
 * SetActiveInput has turned that type off. IsPointEnter asks whether a pointer lies inside any
 * live instance of a category. All registries are static and shared by every instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zentenex.Helper.UI.EventsUI
{
    public class ContentListener : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Keys are content types, and values are combined multicast delegates that become null
        /// when every listener has been removed.
        /// </summary>
        private static readonly Dictionary<string, Action<PointerEventData>> _onClickZoneParam = new Dictionary<string, Action<PointerEventData>>();
        private static readonly Dictionary<string, Action> _onClickZone = new Dictionary<string, Action>();
        private static readonly Dictionary<string, List<Func<PointerEventData, bool>>> _onEnter = new Dictionary<string, List<Func<PointerEventData, bool>>>();

        /// <summary>
        /// Click enable flag per type. Awake sets it to true only when it is absent, so a flag set
        /// earlier through SetActiveInput is kept.
        /// </summary>
        private static readonly Dictionary<string, bool> AllContentsActive = new Dictionary<string, bool>();

        public string CurrentContentType;
        private RectTransform _rectTransform;

        /// <summary>
        /// Starting a missing key at null lets += create the delegate. Adding the same action twice
        /// makes it run twice per click.
        /// </summary>
        public static void AddLisener(string type, Action action)
        {
            lock (_onClickZone)
            {
                if (!_onClickZone.ContainsKey(type))
                {
                    _onClickZone[type] = null;
                }
                _onClickZone[type] += action;
            }
        }

        /// <summary>
        /// Removing from an unknown type creates a null entry, which InvokeEvent skips through its
        /// null check.
        /// </summary>
        public static void RemoveLisener(string type, Action action)
        {
            lock (_onClickZone)
            {
                if (!_onClickZone.ContainsKey(type))
                {
                    _onClickZone[type] = null;
                }
                else
                {
                    _onClickZone[type] -= action;
                }
            }
        }

        public static void AddLisener(string type, Action<PointerEventData> action)
        {
            lock (_onClickZoneParam)
            {
                if (!_onClickZoneParam.ContainsKey(type))
                {
                    _onClickZoneParam[type] = null;
                }
                _onClickZoneParam[type] += action;
            }
        }

        public static void RemoveLisener(string type, Action<PointerEventData> action)
        {
            lock (_onClickZoneParam)
            {
                if (!_onClickZoneParam.ContainsKey(type))
                {
                    _onClickZoneParam[type] = null;
                }
                else
                {
                    _onClickZoneParam[type] -= action;
                }
            }
        }

        /// <summary>
        /// The list skips duplicates. Delegates compare equal by target and method, so the new
        /// delegate OnDestroy builds from isPointEnter still matches the one added in Awake.
        /// </summary>
        private static void AddLisenerEnterPoint(string category, Func<PointerEventData, bool> result)
        {
            lock (_onEnter)
            {
                if (!_onEnter.ContainsKey(category))
                {
                    _onEnter[category] = new List<Func<PointerEventData, bool>>();
                }
                if (!_onEnter[category].Contains(result))
                {
                    _onEnter[category].Add(result);
                }
            }
        }

        private static void RemoveLisenerEnterPoint(string category, Func<PointerEventData, bool> result)
        {
            lock (_onEnter)
            {
                if (!_onEnter.ContainsKey(category))
                {
                    _onEnter[category] = new List<Func<PointerEventData, bool>>();
                }
                else if (_onEnter[category].Contains(result))
                {
                    _onEnter[category].Remove(result);
                }
            }
        }

        private static void InvokeEvent(string type, PointerEventData data)
        {
            lock (_onClickZone)
            {
                if (_onClickZone.ContainsKey(type))
                {
                    _onClickZone[type]?.Invoke();
                }
            }

            lock (_onClickZoneParam)
            {
                if (_onClickZoneParam.ContainsKey(type))
                {
                    _onClickZoneParam[type]?.Invoke(data);
                }
            }
        }

        /// <summary>
        /// True when any instance of the category contains the point, stopping at the first hit; an
        /// unknown category gives false. With null data, each instance reads the current pointer
        /// itself.
        /// </summary>
        public static bool IsPointEnter(string categort, PointerEventData data = null)
        {
            lock (_onEnter)
            {
                return _onEnter.ContainsKey(categort) &&
                    _onEnter[categort].Any(el => el(data));
            }
        }

        internal static void SetActiveInput(string id, bool active)
        {
            AllContentsActive[id] = active;
        }

        /// <summary>
        /// Without event data it takes the latest touch, or the mouse when there are no touches,
        /// together with Camera.main. The rectangle test also accepts inverted rects.
        /// </summary>
        bool isPointEnter(PointerEventData data)
        {
            Vector2 pos;

            if (data == null)
            {
                if (Input.touches.Length > 0)
                    pos = Input.touches[Input.touches.Length - 1].position;
                else
                    pos = Input.mousePosition;
            }
            else
                pos = data.position;

            Vector2 localCursor;
            var cam = data == null ? Camera.main : data.enterEventCamera;

            return RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, pos, cam, out localCursor) &&
                _rectTransform.rect.Contains(localCursor, true);
        }

        /// <summary>
        /// CurrentContentType must already hold its value here, since the hit test and the flag are
        /// stored under it. The transform must be a RectTransform, or the cast throws.
        /// </summary>
        void Awake()
        {
            _rectTransform = (RectTransform)transform;

            AddLisenerEnterPoint(CurrentContentType, isPointEnter);

            if (!AllContentsActive.ContainsKey(CurrentContentType))
            {
                AllContentsActive[CurrentContentType] = true;
            }
        }

        void OnDestroy()
        {
            RemoveLisenerEnterPoint(CurrentContentType, isPointEnter);
        }

        /// <summary>
        /// Relies on Awake having created the flag for this type.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (AllContentsActive[CurrentContentType])
            {
                InvokeEvent(CurrentContentType, eventData);
            }
        }
    }
}
