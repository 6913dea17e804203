/*
 * Stores named materials in a serialized string-to-Material dictionary. The dictionary is created
 * empty on first access, so Dictionary never returns null, and Init does nothing.
 */
using System;
using SelsaVel.SerializableDictionary;
using UnityEngine;

namespace Zentenex.Helper.PrefabsManager
{
    public class MaterialCategory : DataCategoryBase<Material>
    {
        [Serializable]
        class MaterialSerializableDictionary : SerializableDictionary<string, Material> { }

        [SerializeField] MaterialSerializableDictionary _dic;
        public override SerializableDictionary<string, Material> Dictionary => _dic ?? (_dic = new MaterialSerializableDictionary());

        public override void Init()
        {
        }
    }
}
