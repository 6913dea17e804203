/*
 * A concrete pool for Component values whose take and put hooks do nothing, leaving only the
 * callbacks set on the base pool.
 */
using UnityEngine;

namespace Zentenex.Modules.PoolManger
{
    public class UnityComponentsPool<TKey, TValue> : UnityObjectsPool<TKey, TValue> where TValue : Component
    {
        protected override void OnTaked(TValue value)
        {
        }

        protected override void OnPuted(TValue value)
        {
        }
    }
}
