/*
 * Stores named sprites in a serialized string-to-Sprite dictionary. The dictionary is created
 * empty on first access, so Dictionary never returns null, and Init does nothing.
 */
using System;
using SelsaVel.SerializableDictionary;
using UnityEngine;

namespace Zentenex.Helper.PrefabsManager
{
    public class SpriteCategory : DataCategoryBase<Sprite>
    {
        [Serializable]
        class SpriteSerializableDictionary : SerializableDictionary<string, Sprite> { }

        [SerializeField] SpriteSerializableDictionary _dic;
        public override SerializableDictionary<string, Sprite> Dictionary => _dic ?? (_dic = new SpriteSerializableDictionary());

        public override void Init()
        {
        }
    }
}
