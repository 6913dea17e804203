/*
 * Groups views under a transform with a sorting layer and a raycast setting, and raises
 * OnUILayerChanged whenever its membership changes. A view joins through Attach, which sets the
 * view's ParentLayer. That makes the view leave its old layer and take on this layer's sorting and
 * raycast settings.
 */
using System;
using System.Collections.Generic;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

namespace UINavigator.Core
{
    public class UILayer
    {
        private readonly LinkedList<UIView> _views = new LinkedList<UIView>();


        public UILayer(Transform content, string name, int sortingLayer, bool canRaycast)
        {
            Content = content;
            LayerName = name;
            SortingLayer = sortingLayer;
            CanRaycast = canRaycast;
        }


        public Transform Content { get; private set; }
        public string LayerName { get; private set; }
        public int SortingLayer { get; private set; }
        public bool CanRaycast { get; private set; }
        /// <summary>
        /// Set by the show commands for the length of a transition.
        /// </summary>
        public bool IsChanging { get; set; }
        public int CountViews => _views.Count;


        public event Action<UILayer> OnUILayerChanged;

        public void Attach(UIView view)
        {
            // Set before adding, because the ParentLayer setter detaches the view from its old
            // layer.
            view.ParentLayer = this;
            _views.AddLast(view);

            if(OnUILayerChanged != null)
                OnUILayerChanged(this);
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IEnumerable<UIView> GetAllViews()
        {
            return _views;
        }

        public void Deattach(UIView view)
        {
            // The event fires even when the view was not in the list.
            _views.Remove(view);
            if (OnUILayerChanged != null)
                OnUILayerChanged(this);
        }
    }
}
