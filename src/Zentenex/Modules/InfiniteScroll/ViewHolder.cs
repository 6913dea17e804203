/*
 * Base MonoBehaviour for one row in the infinite scroll. InitHolder sets a type key and creates a
 * VisibleObject that tracks the row's corners against the viewport. ChangePosition then moves the
 * row so a chosen corner lands on a target point. Clicks and other events reach the owner through
 * two lookup functions set by BindHolderActions, each mapping an enum code to an action or null.
 */
using System;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zentenex.Modules.InfiniteScroll
{
    public abstract class ViewHolder : MonoBehaviour, IPointerClickHandler, IDisposable
    {
        private object _type;
        private RectTransform _rectTransform;
        private Func<Enum, Action> _bindenActions;
        private Func<Enum, Action<object[]>> _bindenActionsObjects;

        public object CurrentType
        {
            // Without a key from InitHolder, the runtime type is used and cached.
            get { return _type ?? (_type = GetType()); }
        }
        public VisibleObject VisibleObject { get; private set; }
        public virtual bool IsVariableSize { get { return false; } }
        public RectTransform rectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = (RectTransform)transform;
                }

                return _rectTransform;
            }
        }

        public int Position { get; set; }

        public void InitHolder(ViewContent content, object key)
        {
            // The key is replaced on every call, but the VisibleObject is created only once, so
            // content passed on later calls is ignored.
            _type = key;
            if(VisibleObject != null)
                return;

            VisibleObject = new VisibleObject(content, rectTransform);
        }

        public void ChangePosition(Vector2 positionNew, TransformHelper.Direction direction )
        {
            // Needs InitHolder first. If the corner is at (10,20) and the target is (0,0), the row
            // moves by (-10,-20).
            Vector2 cur = VisibleObject.GetCorner(direction);
            rectTransform.position = rectTransform.position - (Vector3)cur + (Vector3) positionNew;
        }

        internal virtual void SetActive(bool value)
        {
            // Toggles only this component's enabled flag, not the GameObject's active state.
            enabled = value;
        }

        public void NotifyAction(Enum codeAction)
        {
            // Nothing happens when no binding is set or the lookup returns null for the code.
            if (_bindenActions != null)
            {
                Action act = _bindenActions(codeAction);
                if (act != null) act();
            }
        }

        public void NotifyAction(Enum codeAction, params object[] paramObjects)
        {
            if (_bindenActionsObjects != null)
            {
                Action<object[]> act = _bindenActionsObjects(codeAction);
                if (act != null) act(paramObjects);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            NotifyAction(StandartActions.Click);
        }

        internal void BindHolderActions(Func<Enum, Action> bindenActions, Func<Enum, Action<object[]>> bindenActionsObjects)
        {
            _bindenActions = bindenActions;
            _bindenActionsObjects = bindenActionsObjects;
        }

        /// <summary>
        /// By default the size is the viewport's full extent on the axis: 0 for x, 1 for y.
        /// </summary>
        public virtual float GetSize(object value, RectTransform viewRect, int axis)
        {
            return viewRect.rect.size[axis];
        }

        public virtual void Dispose()
        {
        }
    }
}
