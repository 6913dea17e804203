/*
 * Abstract ScriptableObject base for keyed asset catalogs. Subclasses supply initialisation, key
 * lookup and an object-typed dictionary view, and TryGetValue turns a missing id into null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentenex.Helper.PrefabsManager
{
    public abstract class CategoryBase : ScriptableObject
    {
        #region Properties
        public abstract void Init();
        public abstract bool IsInit { get; }
        #endregion

        public abstract Dictionary<string, object> Dic();
        public abstract string[] Keys { get; }
        public abstract bool ContainsKey(string key);
        public abstract object Get(string key);

        public void TryGetValue(string id, out object image)
        {
            image = ContainsKey (id) ? Get(id) : null;
        }
    }
}
