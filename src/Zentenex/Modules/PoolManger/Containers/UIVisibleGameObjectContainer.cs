/*
 * Hides pooled UI objects without deactivating them. It sets CanvasGroup alpha to 0, turns off
 * raycast blocking and interactivity, and sets LayoutElement ignoreLayout so layout groups skip
 * the object. Taking reverses all of this. The components for each object are looked up once,
 * added if missing, and cached by instance ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Modules.PoolManger.Containers
{
    public sealed class UIVisibleGameObjectContainer : GameObjectContainer
    {
        /// <summary>
        /// Entries are never removed, so the map grows with each distinct object that passes
        /// through.
        /// </summary>
        private readonly Dictionary<int, Container> _containers = new Dictionary<int, Container>();

        public UIVisibleGameObjectContainer()
        {
        }

        public override IPoolContainer<GameObject> CloneEmpty()
        {
            return new UIVisibleGameObjectContainer();
        }

        protected override void OnPuted(GameObject value)
        {
            int id = value.GetInstanceID();
            if (!_containers.ContainsKey(id))
            {
                _containers[id] = new Container(value);
            }
            ChangeActive(_containers[id], false);
        }

        protected override void OnTaked(GameObject value)
        {
            int id = value.GetInstanceID();
            if (!_containers.ContainsKey(id))
            {
                _containers[id] = new Container(value);
            }
            ChangeActive(_containers[id], true);
        }

        private static void ChangeActive(Container container, bool active)
        {
            var cg = container.CanvasGroup;
            cg.alpha = active ? 1f : 0f;
            cg.blocksRaycasts = cg.interactable = active;

            var layoutElement = container.LayoutElement;
            layoutElement.ignoreLayout = !active;
            // Applies the change to the rect transforms at once instead of waiting for the next
            // layout pass.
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
                Transform = (RectTransform) gameObject.transform;
            }

            public CanvasGroup CanvasGroup { get; private set; }
            public RectTransform Transform { get; private set; }
            public LayoutElement LayoutElement { get; private set; }
        }
    }
}
