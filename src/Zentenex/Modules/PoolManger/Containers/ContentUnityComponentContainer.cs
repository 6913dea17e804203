/*
 * Component pool that moves returned items under a holding transform and taken items under a take
 * transform, keeping local position. When the parent exists it only reparents and leaves the
 * GameObject's active state alone. Only when the parent is missing does it log an error and fall
 * back to the base activate or deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Modules.PoolManger.Containers
{
    public class ContentUnityComponentContainer<T>:UnityComponentContainer<T>
        where T: Component
    {
        private readonly Transform _content;
        private Transform _takeContent;

        public ContentUnityComponentContainer(Transform content, bool dontDestroy = false)
        {
            _content = content;
            IsDontDestroy = dontDestroy;
            // The holder is kept across scene loads.
            if(dontDestroy)
                Object.DontDestroyOnLoad(content);
        }

        public bool HaveContent
        {
            get { return _content != null && !_content.Equals(null); }
        }

        public bool HaveTakeContent
        {
            get { return _takeContent != null && !_takeContent.Equals(null); }
        }

        public bool IsDontDestroy { get; private set; }

        public override IPoolContainer<T> CloneEmpty()
        {
            // Unlike the GameObject version, the clone keeps the take transform.
            return new ContentUnityComponentContainer<T>(_content, IsDontDestroy).SetTakeContent(_takeContent);
        }

        public ContentUnityComponentContainer<T> SetTakeContent(Transform content)
        {
            _takeContent = content;
            return this;
        }

        protected override void OnPuted(T value)
        {
            if (HaveContent)
            {
                // Passing false keeps local position and scale relative to the new parent.
                value.transform.SetParent(_content, false);
            }
            else
            {
                Debug.LogError("ContentUnityComponentPool::OnPutedError: don't have Content! Use base.OnPuted.");
                base.OnPuted(value);
            }
        }

        protected override void OnTaked(T value)
        {
            if (HaveTakeContent)
            {
                value.transform.SetParent(_takeContent, false);
            }
            else
            {
                Debug.LogError("ContentUnityComponentPool::OnTakedError: don't have TakeContent! Use base.OnTaked.");
                base.OnTaked(value);
            }
        }
    }


}
