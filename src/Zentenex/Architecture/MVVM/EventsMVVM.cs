/*
 * Serializable table of UnityEvents keyed by the integer values of enum members, so handlers set
 * up in the inspector can be raised by enum. Run raises an existing entry and throws for unknown
 * keys, and the indexer creates missing entries on read. ReInit reconciles the stored keys with a
 * new key set.
 */
using System;
using System.Linq;
using SelsaVel.SerializableDictionary;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.Events; using Assets.Scripts.Helpers;

namespace Zentenex.Architecture.MVVM {
    [Serializable]
    public class UnityEventsDic : SerializableDictionary<int, UnityEvent> {
    }

    [Serializable]
    public class EventsMVVM {
        [SerializeField]
        private UnityEventsDic _events;

        [NonSerialized] //¡¡Это нужно для хелпера, чтобы определить какой это EnumType
        public Type EnumType;

        public EventsMVVM() {
            // The field has no initializer, so the constructor supplies an empty table for
            // instances that get no serialized data.
            if( _events == null ) {
                _events = new UnityEventsDic();
            }
        }

        public void Clear() {
            _events.Clear();
        }

        public void Run(Enum key) {
            int k = Convert.ToInt32(key);

            if( _events.ContainsKey( k ) ) {
                UnityEvent unityEvent = _events[k];

                // A key that is present with a null event is skipped silently, unlike a missing
                // key.
                if( unityEvent != null ) {
                    _events[k].Invoke();
                }
            } else {
                throw new UnityException( "UnityEvent по ключу \"" + key + "\" не найден" );
            }
        }

        public int CountEvents() {
            return _events.Count;
        }

        public UnityEvent this[Enum key] {
            get
            {
                int k = Convert.ToInt32(key);

                if( _events.ContainsKey( k ) ) {
                    return _events[k];
                } else {
                    // Reading a missing key adds an empty event and only warns, so later reads
                    // return that same event.
                    _events.Add( k, new UnityEvent() );
                    SyrinoLogger.LogWarning( "UnityEvent по ключу \"" + key + "\" не найден, поэтому был создан пустой." );
                    return _events[k];
                }
            }
        }

        public void ReInit( int[] newKeys ) {
            // Existing events keep their listeners. With stored keys {0,1,2} and new keys {1,2,3},
            // key 0 is removed and key 3 is added.
            int[] keyOriginals = _events.Keys.ToArray();

            //Удалим события, которых уже нет
            int[] deleteKeys = (from key in keyOriginals where !newKeys.Contains( key ) select key).ToArray();

            foreach( var deleteKey in deleteKeys ) {
                _events.Remove( deleteKey );
            }

            //Добавим новые события
            int[] newKeyList = (from newKey in newKeys where !keyOriginals.Contains( newKey ) select newKey).ToArray();

            foreach( var newKey in newKeyList ) {
                _events.Add( newKey, new UnityEvent() );
            }
        }
    }
}
