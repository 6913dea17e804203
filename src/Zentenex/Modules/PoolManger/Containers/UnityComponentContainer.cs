/*
 * Component pool that deactivates the component's GameObject on return and activates it on take.
 */
using UnityEngine;

namespace Zentenex.Modules.PoolManger.Containers
{
    public class UnityComponentContainer<T> : BaseUnityObjectContainer<T> where T : Component
    {
        public UnityComponentContainer()
        {
        }

        public override IPoolContainer<T> CloneEmpty()
        {
            return new UnityComponentContainer<T>();
        }

        protected override void OnPuted(T value)
        {
            value.gameObject.SetActive(false);
        }

        protected override void OnTaked(T value)
        {
            value.gameObject.SetActive(true);
        }
    }
}
