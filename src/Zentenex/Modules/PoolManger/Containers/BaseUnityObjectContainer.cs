/*
 * First-in, first-out pool of Unity objects. Put queues an object, then runs the subclass OnPuted
 * hook and the optional deactivated callback. Take dequeues an object, or builds one with the
 * constructor when the queue is empty, then runs OnTaked and the activated callback. The setters
 * return the container so calls can be chained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zentenex.Modules.PoolManger.Containers
{
	public abstract class BaseUnityObjectContainer<T> : IPoolContainer<T> where T : UnityEngine.Object
    {
        private readonly Queue<T> _data = new Queue<T>();
        private Func<T> _constructor;
        private Action<T> _onActivated;
        private Action<T> _onDeactivated;
        
        protected BaseUnityObjectContainer() { }

        public virtual bool SupportCloneContent {   get { return false; } }
        public bool HaveConstructor { get { return _constructor != null; } }
        public abstract IPoolContainer<T> CloneEmpty();
		
		
        /// <summary>
        /// The CloneEmpty overrides shown build new containers without the constructor or
        /// callbacks.
        /// </summary>
        public virtual IPoolContainer<T> Clone()
        {
            return CloneEmpty();
        }

        public IPoolContainer<T> SetConstructor(Func<T> constructor)
        {
            _constructor = constructor;
            return this;
        }

        public IPoolContainer<T> SetOnActivatedAction(Action<T> onActivated)
        {
            _onActivated = onActivated;
            return this;
        }

        public IPoolContainer<T> SetOnDeactivatedAction(Action<T> onDeactivated)
        {
            _onDeactivated = onDeactivated;
            return this;
        }

        public void Put(T value)
        {
            _data.Enqueue(value);
            OnPuted(value);
            if (_onDeactivated != null)
            {
                _onDeactivated(value);
            }
        }

        protected abstract void OnPuted(T value);

        public T Take()
        {
            T value = null;
            // Comparing with null uses Unity's equality, so queued objects that were destroyed
            // count as null, are dropped, and the loop tries the next one.
            while (value == null)
            {
                if (_data.Count > 0)
                {
                    value = _data.Dequeue();
                }
                else
                {
                    if (_constructor != null)
                        value = _constructor();

                    // With no constructor, or one that returns null, the loop stops and Take
                    // returns null.
                    if (value == null)
                        break;
                }
            }
            
            if (value != null)
            {
                OnTaked(value);
                if (_onActivated != null)
                {
                    _onActivated(value);
                }
            }

            return value;
        }

        protected abstract void OnTaked(T value);

        /// <summary>
        /// Enumerates only the idle objects still in the queue.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (var item in _data)
                yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }


}
