/*
 * Stores named GameObjects in a serialized string-to-GameObject dictionary. The dictionary is
 * created empty on first access, so Dictionary never returns null, and Init does nothing.
 */
using System;
using SelsaVel.SerializableDictionary;
using UnityEngine;

namespace Zentenex.Helper.PrefabsManager
{
    public class GameObjectCategory : DataCategoryBase<GameObject>
    {
        [Serializable]
        class GameObjectSerializableDictionary : SerializableDictionary<string, GameObject> { }

        [SerializeField] GameObjectSerializableDictionary _dic;
        public override SerializableDictionary<string, GameObject> Dictionary => _dic ?? (_dic = new GameObjectSerializableDictionary());

        public override void Init()
        {
        }

    }
}
