/*
 * GameObject pool that moves returned objects under a holding transform and taken objects under a
 * separate take transform. Around that it deactivates and activates them like GameObjectContainer.
 * A missing or destroyed parent logs an error, but the active state is still toggled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Modules.PoolManger.Containers
{
	public sealed class ContentGameObjectPool: GameObjectContainer
    {
        private readonly Transform _content;
        private Transform _takeContent;

        public ContentGameObjectPool(Transform content, bool dontDestroy = false)
        {
            _content = content;
            IsDontDestroy = dontDestroy;
            // The holder survives scene loads, and so do pooled objects parented to it.
            if (dontDestroy)
                UnityEngine.Object.DontDestroyOnLoad(content);
        }

        public bool HaveContent
        {
            // Equals(null) also detects a holder that was already destroyed.
            get { return _content != null && !_content.Equals(null); }
        }

        public bool HaveTakeContent
        {
            get { return _takeContent != null && !_takeContent.Equals(null); }
        }

        public bool IsDontDestroy { get; private set; }

        public override IPoolContainer<GameObject> CloneEmpty()
        {
            // The take transform is not copied, so a clone needs SetTakeContent again.
            return new ContentGameObjectPool(_content, IsDontDestroy);
        }

        public ContentGameObjectPool SetTakeContent(Transform content)
        {
            _takeContent = content;
            return this;
        }

        protected override void OnPuted(GameObject value)
        {
            if (HaveContent)
            {
                // The one-argument SetParent keeps the object's world position.
                value.transform.SetParent(_content);
                base.OnPuted(value);
            }
            else
            {
                Debug.LogError("ContentGameObjectPool::OnPutedError: don't have Content! Use base.OnPuted.");
                base.OnPuted(value);
            }
        }

        protected override void OnTaked(GameObject value)
        {
            if (HaveTakeContent)
            {
                value.transform.SetParent(_takeContent);
                base.OnTaked(value);
            }
            else
            {
                Debug.LogError("ContentGameObjectPool::OnTakedError: don't have TakeContent! Use base.OnTaked.");
                base.OnTaked(value);
            }
        }
    }
}
