/*
 * Implements the CategoryBase lookups over a typed SerializableDictionary that each subclass
 * supplies, and calls Init when the asset is enabled. Unity's serialization callbacks are
 * forwarded to that dictionary: Save is called before serialization when it exists, and Load is
 * called after deserialization.
 */
using System;
using System.Linq;
using SelsaVel.SerializableDictionary;
using UnityEngine;

namespace Zentenex.Helper.PrefabsManager
{
    public abstract class DataCategoryBase<T> :  CategoryBase, ISerializationCallbackReceiver
    {
        private void OnEnable()
        {
            Init();
        }

        private void Save()
        {
        }

        #region Properties
        
        public override bool IsInit => Dictionary != null;
        public abstract SerializableDictionary<string, T> Dictionary { get; }
        public Type MyType => typeof(T);

        #endregion

        public override System.Collections.Generic.Dictionary<string, object> Dic()
        {
            return Dictionary.AsDictionaryObject;
        }
        
        public override string[] Keys => Dictionary.Keys.ToArray();
        public override bool ContainsKey(string key) => Dictionary.ContainsKey(key);
        /// <summary>
        /// An unknown key returns null instead of throwing, and a value-type entry such as a Color
        /// comes back boxed.
        /// </summary>
        public override object Get(string key) => Dictionary.ContainsKey(key) ? (object)Dictionary[key] : null;

        public void OnBeforeSerialize()
        {
            if(Dictionary != null)
                Dictionary.Save();
        }

        public void OnAfterDeserialize()
        {
            Dictionary.Load();
        }
    }
}
