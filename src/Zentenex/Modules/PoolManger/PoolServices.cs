/*
 * Keeps one PoolZone per pool name, each backed by a new inactive GameObject that serves as its
 * container. Callers get a pool through GetOrCreateNewPool, which builds a new one when the name
 * is unknown or its container has been destroyed. RegistredPool adds an existing zone instead.
 * After Init, each active scene change removes entries that are null or whose container no longer
 * exists.
 */
using System.Collections.Generic;
using System.Linq;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zentenex.Modules.PoolManger
{
    public class PoolServices : InstanceBase<PoolServices>
    {
        readonly Dictionary<string, PoolZone> _pools = new Dictionary<string, PoolZone> ();

        public override void Init()
        {
            base.Init();

            // Ивент для дополнительного контроля пулов !!!
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
        }

        void OnActiveSceneChanged(Scene arg0, Scene scene)
        {
            // Keys are copied to an array first, because removing from the dictionary while
            // enumerating its Keys would throw.
            string[] key = _pools.Keys.ToArray();
            foreach (var name in key)
            {
                var pool = _pools[name];
                if (pool == null || !pool.IsInit)
                    _pools.Remove(name);
            }
        }

        public PoolZone GetOrCreateNewPool(string poolName, Transform parant = null)
        {
            if (!_pools.ContainsKey(poolName) || _pools[poolName].IsDestroy)
            {
                var go = new GameObject (poolName);
                if (parant != null)
                {
                    go.transform.SetParent (parant, false);
                }
                // The container is deactivated, so any object parented under it is inactive in the
                // hierarchy as well.
                go.SetActive (false);
                _pools[poolName] = new PoolZone(go.transform);
            }

            return _pools[poolName];
        }

        public PoolZone GetOrCreateNewPool(string poolName, bool dontDestroy)
        {
            if (!_pools.ContainsKey(poolName) || _pools[poolName].IsDestroy)
            {
                var go = new GameObject(poolName);
                if (dontDestroy)
                {
                    Object.DontDestroyOnLoad(go);
                }
                go.SetActive(false);
                _pools[poolName] = new PoolZone(go.transform);
            }

            return _pools[poolName];
        }

        /// <summary>
        /// Dictionary.Add throws if the name is already registered, whereas GetOrCreateNewPool
        /// overwrites a destroyed entry.
        /// </summary>
        public void RegistredPool(string namePool, PoolZone poolZone) =>
            _pools.Add(namePool, poolZone);
    }
}
