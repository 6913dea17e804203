/*
 * Base component for a navigable screen, with a lifecycle state that the show and hide coroutines
 * advance. Show loads data, plays the appear animation and then marks the view Shown; Hide plays
 * the hide animation and marks it Hidden. Animation goes through an assigned UIViewAnimator if
 * there is one, and otherwise through the CanvasGroup. Assigning ParentLayer moves the view
 * between UILayers and applies the layer's sorting layer and raycast setting to the view's Canvas.
 * LoadData and Remove throw unless a subclass overrides them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace UINavigator.Core.UIViewComponents
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIView : MonoBehaviour
    {
        public enum State
        {
            Initialized,
            Shown,
            Hidden
        }

        /// <summary>
        /// Shared by all views and refilled by GetComponentsInChildren in the ParentLayer setter,
        /// so no new list is created each time.
        /// </summary>
        private static readonly List<GraphicRaycaster> _graphicRaycasters = new List<GraphicRaycaster>(4);

        /// <summary>
        /// Set through ParentLayer, usually from UILayer.Attach.
        /// </summary>
        [NonSerialized] private UILayer _parentLayer;

        [NonSerialized] private CacheComponent<Canvas> _canvas;
        [NonSerialized] private CacheComponent<GraphicRaycaster> _graphicRaycaster;
        
        [SerializeField] private UIViewType _uiViewType;
        [SerializeField] protected UIViewAnimator _appearAnimator;
        [NonSerialized] private string _mapName;

        private CanvasGroup _canvasGroup;


        public State ViewState { get; protected set; }
        public UIViewType UIViewType => _uiViewType;
        /// <summary>
        /// The CacheComponent is created on first read, separately for each view.
        /// </summary>
        public Canvas Canvas => (_canvas ?? (_canvas = new CacheComponent<Canvas>(gameObject))).Get();
        public GraphicRaycaster GraphicRaycaster => (_graphicRaycaster ?? (_graphicRaycaster = new CacheComponent<GraphicRaycaster>(gameObject))).Get();
        /// <summary>
        /// The setter applies layer settings only when the view has a Canvas; with a Canvas
        /// present, a null value throws when its SortingLayer is read.
        /// </summary>
        public UILayer ParentLayer
        {
            get { return _parentLayer; }
            set
            {
                // Reassigning the same layer skips the detach.
                if (_parentLayer != null && _parentLayer != value)
                {
                    _parentLayer.Deattach(this);
                }

                _parentLayer = value;

                var canvas = Canvas;
                if (canvas != null)
                {
                    if (!canvas.overrideSorting)
                    {
                        // A nested Canvas ignores its own sortingLayerID unless overrideSorting is
                        // on.
                        canvas.overrideSorting = true;
                    }

                    canvas.sortingLayerID = _parentLayer.SortingLayer;

                    GetComponentsInChildren(_graphicRaycasters);
                    foreach (var graphicRaycastr in _graphicRaycasters)
                    {
                        // Raycasters on active children follow the layer's CanRaycast, so views on
                        // a non-raycast layer ignore pointer input.
                        graphicRaycastr.enabled = _parentLayer.CanRaycast;
                    }

                    // Lets any component on the view or its children react by implementing
                    // OnCanvasLayerChanged; no receiver is required.
                    BroadcastMessage("OnCanvasLayerChanged", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        public string MapName
        {
            get
            {
                // Falls back to the runtime type name and caches it, so a subclass named LoginView
                // maps to the key "LoginView" unless a name is set.
                return string.IsNullOrEmpty(_mapName) ? _mapName = GetType().Name : _mapName;
            }

            set { _mapName = value; }
        } // Пока что имя класса контроллера


        protected virtual void Awake()
        {
            ViewState = State.Initialized;
            _canvasGroup = GetComponent<CanvasGroup>();

            // Warns only when neither way of animating is available.
            if (_canvasGroup == null && _appearAnimator == null)
            {
                NavigationController.Instance.Logger.LogWarning(
                    "No Animator or CanvasGroup attached to view. " + UIViewType);
            }
        }


        public virtual IEnumerator Show()
        {
            yield return LoadData();
            yield return StartShowAimation();
            // The state changes only after the animation coroutine finishes, so IsViewActive
            // reports false during the appear animation.
            ViewState = State.Shown;
        }

        public virtual IEnumerator Hide()
        {
            yield return StartHideAimation();
            ViewState = State.Hidden;
        }

        /// <summary>
        /// Subclasses must override this; the base version throws, and Show calls it on every show.
        /// </summary>
        protected virtual IEnumerator LoadData()
        {
            throw new NotImplementedException("Must be implemented in inheritors. " + UIViewType);
        }

        protected virtual IEnumerator StartShowAimation()
        {
            // The animator takes precedence; the CanvasGroup fallback switches visibility and
            // input at once.
            if (_appearAnimator != null)
            {
                yield return _appearAnimator.Show();
            }
            else if (_canvasGroup != null)
            {
                _canvasGroup.alpha = 1;
                _canvasGroup.blocksRaycasts = true;
            }
        }

        protected virtual IEnumerator StartHideAimation()
        {
            if (_appearAnimator != null)
            {
                yield return _appearAnimator.Hide();
            }
            else if (_canvasGroup != null)
            {
                _canvasGroup.alpha = 0;
                _canvasGroup.blocksRaycasts = false;
            }
        }

        /// <summary>
        /// Called by ShowCommand for replaced Template views and by PendingShowCommand on cancel;
        /// subclasses must override it.
        /// </summary>
        public virtual IEnumerator Remove()
        {
            throw new NotImplementedException("Must be implemented in inheritors. " + UIViewType);
        }
    }
}
