using System;
using System.Collections.Generic;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Views.UIPool
{
    /// <summary>
    /// View templates and the instances made from them, kept under Parent. A Unique template has
    /// one instance; Template instances come back through Return and are handed out again.
    /// </summary>
    public class UIViewPool
    {
        private readonly List<UIView> _templates = new List<UIView>();
        private readonly Dictionary<UIView, UIView> _uniqueViews = new Dictionary<UIView, UIView>();
        private readonly Dictionary<UIView, Stack<UIView>> _freeViews = new Dictionary<UIView, Stack<UIView>>();
        private readonly Dictionary<UIView, UIView> _templateOfView = new Dictionary<UIView, UIView>();

        public Transform Parent { get; set; }

        /// <summary>
        /// A template replaces any registered one of the same type.
        /// </summary>
        public void AddTemplates(IEnumerable<UIView> templates)
        {
            foreach (var view in templates)
            {
                if (view == null)
                    continue;

                _templates.RemoveAll(template => template == null || template.GetType() == view.GetType());
                _templates.Add(view);
            }
        }

        /// <summary>
        /// The template of exactly this type, else the first one of a derived type.
        /// </summary>
        public UIView FindTemplate(Type viewType)
        {
            return _templates.Find(view => view != null && view.GetType() == viewType)
                   ?? _templates.Find(view => view != null && viewType.IsInstanceOfType(view));
        }

        public UIView FindTemplate(string mapName)
        {
            return _templates.Find(view => view != null && view.MapName == mapName);
        }

        public UIView Get(UIView template)
        {
            if (template.UIViewType == UIViewType.Unique)
            {
                if (_uniqueViews.TryGetValue(template, out var unique) && unique != null)
                    return unique;

                return _uniqueViews[template] = Create(template);
            }

            if (_freeViews.TryGetValue(template, out var free))
            {
                while (free.Count > 0)
                {
                    var view = free.Pop();
                    if (view != null)
                        return view;
                }
            }

            return Create(template);
        }

        /// <summary>
        /// Moves the view under Parent; a Template instance made here becomes free again.
        /// </summary>
        public void Return(UIView view)
        {
            if (Parent != null)
                view.transform.SetParent(Parent, false);

            if (view.UIViewType != UIViewType.Template || !_templateOfView.TryGetValue(view, out var template))
                return;

            if (!_freeViews.TryGetValue(template, out var free))
                _freeViews[template] = free = new Stack<UIView>();
            if (!free.Contains(view))
                free.Push(view);
        }

        private UIView Create(UIView template)
        {
            var view = Parent != null ? Object.Instantiate(template, Parent, false) : Object.Instantiate(template);
            view.name = template.name;
            _templateOfView[view] = template;
            return view;
        }
    }
}
