using System;
using System.Collections.Generic;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Views.UIPool
{
    /// <summary>
    /// Gives out view instances made from the registered view templates. A Unique view has one
    /// instance that is handed out every time; Template views are reused from the pool once they
    /// are returned, and new copies are made when the pool is empty.
    /// </summary>
    public class UINavigatorData
    {
        private static UINavigatorData _instance;

        private readonly List<UIView> _templates = new List<UIView>();
        private readonly Dictionary<UIView, UIView> _uniqueViews = new Dictionary<UIView, UIView>();
        private readonly Dictionary<UIView, Stack<UIView>> _freeViews = new Dictionary<UIView, Stack<UIView>>();
        private readonly Dictionary<UIView, UIView> _templateOfView = new Dictionary<UIView, UIView>();
        private Transform _pool;

        public static UINavigatorData Instance => _instance ?? (_instance = new UINavigatorData());

        /// <summary>
        /// Adds the templates, replacing any registered with the same type, and sets the parent of
        /// the made and returned views.
        /// </summary>
        public void UpdateViews(IEnumerable<UIView> views, Transform pool)
        {
            _pool = pool;
            foreach (var view in views)
            {
                if (view == null)
                    continue;

                _templates.RemoveAll(template => template == null || template.GetType() == view.GetType());
                _templates.Add(view);
            }
        }

        public static T GetViewByType<T>() where T : UIView
        {
            return (T)GetViewByType(typeof(T));
        }

        /// <summary>
        /// Null, with an error logged, when no template of the type is registered.
        /// </summary>
        public static UIView GetViewByType(Type viewType)
        {
            var data = Instance;
            var template = data._templates.Find(view => view != null && view.GetType() == viewType)
                           ?? data._templates.Find(view => view != null && viewType.IsInstanceOfType(view));
            if (template == null)
            {
                Debug.LogError("UINavigatorData:: no view template of type " + viewType.Name);
                return null;
            }

            return data.GetView(template);
        }

        /// <summary>
        /// Finds the template by its map name; null when there is none.
        /// </summary>
        public static UIView GetViewByName(string viewName)
        {
            var data = Instance;
            var template = data._templates.Find(view => view != null && view.MapName == viewName);
            return template == null ? null : data.GetView(template);
        }

        /// <summary>
        /// Parks the view under the pool; a Template view becomes free for the next request.
        /// </summary>
        public static void ReturnToPool(UIView view)
        {
            var data = Instance;
            if (data._pool != null)
                view.transform.SetParent(data._pool, false);

            var poolLayer = LayersController.GetLayer("Pool");
            if (poolLayer != null && view.ParentLayer != poolLayer)
                poolLayer.Attach(view);

            if (view.UIViewType != UIViewType.Template || !data._templateOfView.TryGetValue(view, out var template))
                return;

            var free = data._freeViews[template];
            if (!free.Contains(view))
                free.Push(view);
        }

        private UIView GetView(UIView template)
        {
            if (template.UIViewType == UIViewType.Unique)
            {
                if (_uniqueViews.TryGetValue(template, out var unique) && unique != null)
                    return unique;

                return _uniqueViews[template] = Create(template);
            }

            if (!_freeViews.TryGetValue(template, out var free))
                _freeViews[template] = free = new Stack<UIView>();

            while (free.Count > 0)
            {
                var view = free.Pop();
                if (view != null)
                    return view;
            }

            return Create(template);
        }

        private UIView Create(UIView template)
        {
            var view = _pool != null ? Object.Instantiate(template, _pool, false) : Object.Instantiate(template);
            _templateOfView[view] = template;
            return view;
        }
    }
}
