/*
 * GameObject pool that deactivates objects when they are returned and activates them when they are
 * taken.
 */
using UnityEngine;

namespace Zentenex.Modules.PoolManger.Containers
{
    public class GameObjectContainer: BaseUnityObjectContainer<GameObject>
    {
        public GameObjectContainer()
        {
        }

        /// <summary>
        /// The new container has no constructor or callbacks.
        /// </summary>
        public override IPoolContainer<GameObject> CloneEmpty()
        {
            return new GameObjectContainer();
        }

        protected override void OnPuted(GameObject value)
        {
            value.SetActive(false);
        }

        protected override void OnTaked(GameObject value)
        {
            value.SetActive(true);
        }
    }
}
