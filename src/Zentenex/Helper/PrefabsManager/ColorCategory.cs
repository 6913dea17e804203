/*
 * Stores named colors in a serialized string-to-Color dictionary. The dictionary is created empty
 * on first access, so Dictionary never returns null, and Init does nothing.
 */
using System;
using SelsaVel.SerializableDictionary;
using UnityEngine;

namespace Zentenex.Helper.PrefabsManager
{
    public class  ColorCategory : DataCategoryBase<Color>
    {
        [Serializable]
        class ColorSerializableDictionary : SerializableDictionary<string, Color> { }
        
        [SerializeField] ColorSerializableDictionary _dic;
        
        public override SerializableDictionary<string, Color> Dictionary => _dic ?? (_dic = new ColorSerializableDictionary());

        public override void Init()
        {
        }
    }
}
