using System;
using System.Collections.Generic;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

namespace Assets.Scripts.UI.Views.UIPool
{
    /// <summary>
    /// Gives out view instances made from the registered view templates: a Unique view has one
    /// instance that is handed out every time, Template views are reused once returned to the pool.
    /// </summary>
    public class UINavigatorData
    {
        private static UINavigatorData _instance;

        private readonly UIViewPool _pool = new UIViewPool();

        public static UINavigatorData Instance => _instance ?? (_instance = new UINavigatorData());

        /// <summary>
        /// Adds the templates and sets the parent of the made and returned views.
        /// </summary>
        public void UpdateViews(IEnumerable<UIView> views, Transform pool)
        {
            _pool.Parent = pool;
            _pool.AddTemplates(views);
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
            var pool = Instance._pool;
            var template = pool.FindTemplate(viewType);
            if (template == null)
            {
                Debug.LogError("UINavigatorData:: no view template of type " + viewType.Name);
                return null;
            }

            return pool.Get(template);
        }

        /// <summary>
        /// Finds the template by its map name; null when there is none.
        /// </summary>
        public static UIView GetViewByName(string viewName)
        {
            var pool = Instance._pool;
            var template = pool.FindTemplate(viewName);
            return template == null ? null : pool.Get(template);
        }

        /// <summary>
        /// Parks the view in the pool and on the "Pool" layer, when that layer exists.
        /// </summary>
        public static void ReturnToPool(UIView view)
        {
            Instance._pool.Return(view);

            var poolLayer = LayersController.GetLayer("Pool");
            if (poolLayer != null && view.ParentLayer != poolLayer)
                poolLayer.Attach(view);
        }
    }
}
