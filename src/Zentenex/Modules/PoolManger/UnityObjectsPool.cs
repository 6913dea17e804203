/*
 * Pools Unity objects with one container per key, each an IPoolContainer that does the actual
 * storage. Containers are either bound up front with BindContainers or cloned empty from the
 * default container the first time an unbound key is used. Put and Take go through the key's
 * container, then run the subclass hook and any callback set with the chainable setters.
 */
using System;
using System.Collections.Generic;
using Zentenex.Modules.PoolManger.Containers;
using UnityEngine;

namespace Zentenex.Modules.PoolManger
{
    public abstract class UnityObjectsPool<TKey, TValue> : IPool<TKey, TValue> where TValue : UnityEngine.Object
    {
        #region Var General

        private readonly Dictionary<TKey, IPoolContainer<TValue>> _container =
            new Dictionary<TKey, IPoolContainer<TValue>>();

        #endregion

        #region Actions

        protected abstract void OnTaked(TValue value);
        protected abstract void OnPuted(TValue value);

        private Action<TKey, TValue> _onActivated = null;
        private Action<TKey, TValue> _onDeactivated = null;

        #endregion

        #region Containers

        private IPoolContainer<TValue> defaultContainer;

        #endregion

        #region COnstructor
        protected UnityObjectsPool()
        {
        }
        #endregion

        #region BindMethods

        /// <summary>
        /// Dictionary.Add throws on a key that is already bound, including one created earlier from
        /// the default container.
        /// </summary>
        public UnityObjectsPool<TKey, TValue> BindContainers(params KeyValuePair<TKey, IPoolContainer<TValue>>[] containers)
        {
            foreach (var container in containers)
            {
                _container.Add(container.Key, container.Value);
            }

            return this;
        }

        #endregion

        #region Utils

        public bool HaveContainer(TKey type) => _container.ContainsKey(type);
        public IPoolContainer<TValue> GetContainer(TKey type)
        {
            // An unbound key gets its own empty clone of the default container. With no default
            // set this throws, so SetDefaultContainer must be called first unless every key is
            // bound.
            if (!_container.ContainsKey(type))
            {
                if (defaultContainer == null)
                    throw new Exception("UnityObjectsPool:: GetContainerError: defaultContainer empty, try get new container for type: " + type);

                _container[type] = defaultContainer.CloneEmpty();
            }
            return _container[type];
        }

        #endregion

        #region Interfece

        public IPool<TKey, TValue> SetDefaultContainer(IPoolContainer<TValue> container)
        {
            defaultContainer = container;
            return this;
        }

        public IPool<TKey, TValue> SetOnActivatedAction(Action<TKey, TValue> onActivated)
        {
            _onActivated = onActivated;
            return this;
        }

        public IPool<TKey, TValue> SetOnDeactivatedAction(Action<TKey, TValue> onDeactivated)
        {
            _onDeactivated = onDeactivated;
            return this;
        }

        /// <summary>
        /// Order is store, then OnPuted, then the deactivation callback.
        /// </summary>
        public void Put(TKey type, TValue value)
        {
            var container = GetContainer(type);
            container.Put(value);

            OnPuted(value);

            if (_onDeactivated != null)
                _onDeactivated(type, value);
        }

        public TValue Take(TKey type)
        {
            var container = GetContainer(type);
            var instance = container.Take();

            // A null from the container skips both the hook and the activation callback and is
            // returned as it is.
            if (instance != null)
            {
                OnTaked(instance);

                if (_onActivated != null)
                    _onActivated(type, instance);
            }

            return instance;
        }

        #endregion

    }
}
