/*
 * Keyed GameObject pool built on UnityObjectsPool, with take and put hooks that add nothing.
 */
using UnityEngine;

namespace Zentenex.Modules.PoolManger
{
    public class GameObjectsPool<TKey> : UnityObjectsPool<TKey, GameObject>
    {

        public GameObjectsPool()
        {
        }

        protected override void OnTaked(GameObject value)
        {
        }

        protected override void OnPuted(GameObject value)
        {
        }
    }
}
