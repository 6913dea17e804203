/*
 * Component version of UIVisibleGameObjectContainer. It hides pooled UI items by setting
 * CanvasGroup alpha and raycast blocking and by excluding the item from layout, while its
 * GameObject stays active. Unlike the GameObject version it leaves the interactable flag
 * unchanged. Components are cached per GameObject instance ID and added when missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Modules.PoolManger.Containers
{
    public sealed class UIVisibleUnityComponentContainer<T> : UnityComponentContainer<T> where T : Component
    {
        /// <summary>
        /// Keyed by the GameObject's instance ID, not the component's; entries are never removed.
        /// </summary>
        private readonly Dictionary<int, Container> _containers = new Dictionary<int, Container>();

        public UIVisibleUnityComponentContainer()
        {
        }

        public override IPoolContainer<T> CloneEmpty()
        {
            return new UIVisibleUnityComponentContainer<T>();
        }

        protected override void OnPuted(T value)
        {
            var go = value.gameObject;
            int id = go.GetInstanceID();
            if (!_containers.ContainsKey(id))
            {
                _containers[id] = new Container(go);
            }
            ChangeActive(_containers[id], false);
        }

        protected override void OnTaked(T value)
        {
            var go = value.gameObject;
            int id = go.GetInstanceID();
            if (!_containers.ContainsKey(id))
            {
                _containers[id] = new Container(go);
            }
            ChangeActive(_containers[id], true);
        }

        private static void ChangeActive(Container container, bool active)
        {
            var cg = container.CanvasGroup;
            cg.alpha = active ? 1f : 0f;
            // Only raycast blocking follows visibility here; interactable keeps its current value.
            cg.blocksRaycasts = active;

            var layoutElement = container.LayoutElement;
            layoutElement.ignoreLayout = !active;
            // Updates the rect transforms immediately rather than at the next layout pass.
            container.Transform.ForceUpdateRectTransforms();
        }

        private class Container
        {
            public Container(GameObject gameObject)
            {
                CanvasGroup = gameObject.GetComponent<CanvasGroup>();
                if (CanvasGroup == null)
                {
                    CanvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
                LayoutElement = gameObject.GetComponent<LayoutElement>();
                if (LayoutElement == null)
                {
                    LayoutElement = gameObject.AddComponent<LayoutElement>();
                }
                Transform = (RectTransform)gameObject.transform;
            }

            public CanvasGroup CanvasGroup { get; private set; }
            public RectTransform Transform { get; private set; }
            public LayoutElement LayoutElement { get; private set; }
        }
    }
}
