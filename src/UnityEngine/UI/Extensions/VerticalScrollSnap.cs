/*
 * Snaps a vertical ScrollRect to one child of its content at a time, tracks that child as the
 * selected index, and scales children around it by an animation curve. Init or ReInit collects the
 * children, names each by its index and wires a Button click to move there; clicking the already
 * selected child runs the select callback instead. Dragging updates the selection live through
 * FindCenter, and releasing animates the content to the selected child with MoveToCorutine. Index
 * changes are reported through _onChangePosition.
 */
namespace UnityEngine.UI.Extensions
{
    using System;
    using System.Collections.Generic;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(ScrollRect))]
    public class VerticalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        /// <summary>
        /// Set by Init or ReInit and cleared in OnDisable; the drag handlers do nothing while it is
        /// false.
        /// </summary>
        private bool _isInit;
        private Transform _itemsContainer;
        [SerializeField]
        private List<RectTransform> _positions = null;
        private ScrollRect _scroll_rect;
        private Action _onSelectCurrentPos;
        [SerializeField]
        private int _position;
        public bool isReady { get { return _scroll_rect != null && _scroll_rect.content != null; } }
        public Transform Content { get { return _scroll_rect.content; } }

        private int _items = 1;
        public bool _isDragging;

        public AnimationCurve SizeOnLine;

        public Action<int> _onChangePosition;

        public void SetActionOnChangePosition(Action<int> action)
        {
            _onChangePosition = action;
        }

        /// <summary>
        /// True when item i is vertically closer to this object's origin, in its local space, than
        /// centerY.
        /// </summary>
        private bool IsCenter(int i, float centerY)
        {
            return Mathf.Abs(transform.InverseTransformPoint(_positions[i].position).y) < centerY;
        }

        private void OnDisable()
        {
            StopCoroutine("MoveToCorutine");
            // Clearing the flags means drag input is ignored until Init or ReInit runs again.
            _isInit = false;
            _isDragging = false;
        }

        /// <summary>
        /// Scales each item by SizeOnLine evaluated at its index distance from _position, but only
        /// while that distance is below the curve's key count; other items reset to scale 1. With
        /// three keys and _position 2, items 0 to 4 use the curve and item 5 gets 1.
        /// </summary>
        private void OnFindNewCenter()
        {
            var length = SizeOnLine.length;
            for (var i = 0; i < _positions.Count; i++)
            {
		var distance = Math.Abs(_position - i);
		if (distance < length)
		{
		    var scaleFactor = SizeOnLine.Evaluate(distance);
		    _positions[i].localScale = Vector3.one * scaleFactor;
		}
		else
		{
		    _positions[i].localScale = Vector3.one;		    
		}
		
            }
        }

        private void FindCenter()
        {
            // Index 0 skips the neighbour check; otherwise, when the item just above or below is
            // nearer the center than the current one, the selection steps one place and the full
            // scan is skipped.
            if (_position > 0 && _position < _positions.Count)
            {
                var centerY = Mathf.Abs(transform.InverseTransformPoint(_positions[_position].position).y);
                if (_position - 1 >= 0 && IsCenter(_position - 1, centerY))
                {
                    NewPosition(_position - 1);
                    OnFindNewCenter();
                    return;
                }
                if (_position + 1 < _positions.Count && IsCenter(_position + 1, centerY))
                {
                    NewPosition(_position + 1);
                    OnFindNewCenter();
                    return;
                }
            }

            // Scans the list while distances shrink and picks the item before the first increase,
            // or the last item if they never increase; min starts at float.MaxValue so the scan
            // cannot choose index -1.
            var min = float.MaxValue;
            for (var i = 0; i < _positions.Count; i++)
            {
                var centerY = Mathf.Abs(transform.InverseTransformPoint(_positions[i].position).y);
                if (centerY > min)
                {
                    NewPosition(i - 1);
                    break;
                }
                min = centerY;
                if (i == _positions.Count - 1)
                    NewPosition(i);
            }

            OnFindNewCenter();
        }

        private void NewPosition(int position)
        {
            // Repeating the current index is ignored, so listeners are called only on real
            // changes.
            if (position == _position)
                return;

            _position = position;
            if (_onChangePosition != null)
            {
                _onChangePosition(position);
            }
        }

        private System.Collections.IEnumerator MoveToCorutine(int toPosition)
        {
            yield return new WaitForEndOfFrame();
            // With inertia off, the content does not keep scrolling on its own after release.
            _scroll_rect.inertia = false;
            Vector3 start = _itemsContainer.localPosition;
            if (toPosition >= _positions.Count)
                toPosition = _positions.Count - 1;
            // The target comes from the item at the mirrored index Count - toPosition - 1,
            // converted to the container's local space; with five items, toPosition 0 uses item 4.
            Vector3 to = _itemsContainer.InverseTransformPoint(_positions[_positions.Count - toPosition - 1].position);
            var time = 0f;
            while (true)
            {
                if (_isDragging) break;

                // time runs from 0 to 1 at four units per second, so a move takes about a quarter
                // second; a drag breaks out early, and FindCenter then re-reads the selection.
                time += Time.deltaTime * 4;
                if (time > 1) time = 1;
                _itemsContainer.localPosition = Vector3.Lerp(start, to, time);
                if (Mathf.Approximately(time, 1))
                    break;
                yield return null;
            }
            FindCenter();
        }

        private void Awake()
        {
            _scroll_rect = gameObject.GetComponent<ScrollRect>();
        }

        /// <summary>
        /// startPos -1 selects index 0 without animating; any other start index animates to that
        /// item.
        /// </summary>
        public void Init(int startPos, Action onSelectCurrentPos)
        {
            _position = -1;
            _itemsContainer = _scroll_rect.content;
            _onSelectCurrentPos = onSelectCurrentPos;
            _items = _itemsContainer.childCount;
            _positions = new List<RectTransform>();
            if (_items > 0)
            {
                for (var i = 0; i < _items; i++)
                {
                    _positions.Add((RectTransform)_itemsContainer.GetChild(i));
                    var curItem = _positions[i];
                    curItem.name = i.ToString();
                    var btn = curItem.GetComponent<Button>();
                    if (btn == null)
                    {
                        btn = curItem.gameObject.AddComponent<Button>();
                    }
                    btn.onClick.RemoveAllListeners();
                    // Each listener captures its own curItem and parses its name at click time, so
                    // the click leads to that item's index.
                    btn.onClick.AddListener(()=> { MoveTo(curItem.name); });
                }
            }
            MoveTo(startPos, false);
            _isInit = true;
        }

        /// <summary>
        /// Only ends a drag that OnBeginDrag started after Init; endDrag true makes MoveTo animate
        /// to the selected index even though it is unchanged, instead of running the select
        /// callback.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_isDragging)
                return;
            _isDragging = false;
            FindCenter();
            MoveTo(_position, true);

        }

        /// <summary>
        /// oldPos is kept before NewPosition changes _position, so a repeat of the current index,
        /// outside a drag end, counts as a selection rather than a move.
        /// </summary>
        private void MoveTo(int i, bool endDrag)
        {
            var oldPos = _position;
            NewPosition(i);
            // Reached only when i is -1: index 0 is chosen and no animation starts.
            if (_position == -1)
            {
                NewPosition(0);
            }
            else if((oldPos == i) && (_onSelectCurrentPos != null) && !endDrag)
            {
                _onSelectCurrentPos();
            }
            else
            {
                StopCoroutine("MoveToCorutine");
                StartCoroutine(MoveToCorutine(_position));
            }

        }

        private void MoveTo(string i)
        {
            var pi = Int32.Parse(i);
            MoveTo(pi, false);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!_isInit)
                return;
            StopCoroutine("MoveToCorutine");
            // While _isDragging is set, a running move animation stops at its next step.
            _isDragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_isInit)
                return;

            // Each drag event re-evaluates the selection, so the scales and _onChangePosition
            // follow the drag.
            if (_isDragging)
            {
                FindCenter();
            }
        }

        /// <summary>
        /// Rebuilds the item list like Init but reuses the container, item count and select
        /// callback stored by Init, so Init must have run first and children added since then are
        /// not picked up.
        /// </summary>
        public void ReInit(int newPos)
        {
	    _position = -1;
            _positions.Clear();
            if (_items > 0)
            {
                for (var i = 0; i < _items; i++)
                {
                    _positions.Add((RectTransform)_itemsContainer.GetChild(i));
                    var curItem = _positions[i];
                    curItem.name = i.ToString();
                    var btn = curItem.GetComponent<Button>();
                    if (btn == null)
                    {
                        btn = curItem.gameObject.AddComponent<Button>();
                    }
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(() => { MoveTo(curItem.name); });
                }
            }
            MoveTo(newPos, false);
            _isInit = true;
        }
    }
}
