/*
 * Caches one component of type T taken from a parent GameObject: Get returns the serialized or
 * cached reference, and otherwise looks it up with GetComponent.
 */
using System;
using UnityEngine;

namespace UINavigator.Core.Helpers
{
    [Serializable]
    internal class CacheComponent<T> where T : Component
    {
        [NonSerialized]
        private readonly GameObject _parent;
        [NonSerialized]
        private bool _isInit;
        [SerializeField]
        private T _component;

        public CacheComponent(GameObject parent)
        {
            _parent = parent;
        }

        public T Get()
        {
            if (_component != null)
            {
                return _component;
            }

            // _isInit limits the lookup to one attempt, so a missing component makes later calls
            // return null without searching again; it is not serialized, so the attempt can repeat
            // after reload.
            if (!_isInit)
            {
                _isInit = true;
                _component = _parent.GetComponent<T>();
            }

            return _component;
        }
    }
}
