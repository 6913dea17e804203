/*
 * Identifies an object as a category plus an object name, the key the resource managers look up
 * by. The category is lowercased on construction, so category casing from callers does not matter,
 * while the object name stays case-sensitive.
 */
using System;
using UnityEngine;
using Zentenex.Helper;

namespace Zentenex.Modules.ResourcesSystem
{
    [Serializable]
    public struct ElementCategory
    {
        [SerializeField]
        string _category;
        [SerializeField]
        string _objectName;

        public ElementCategory(string categoryTable, string elementKey)
        {
            // A null categoryTable makes ToLower throw NullReferenceException.
            _category = categoryTable.ToLower();
            _objectName = elementKey;
        }

        public string Category { get { return _category; } }

        public string ObjectName { get { return _objectName; } }

        /// <summary>
        /// A default instance has null fields and reports IsNull true.
        /// </summary>
        public bool IsNull { get { return string.IsNullOrEmpty(Category) || string.IsNullOrEmpty(ObjectName); } }

        public override string ToString()
        {
            return string.Format("{0}.{1}", Category, ObjectName);
        }

        public static bool operator ==(ElementCategory v1, ElementCategory v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(ElementCategory v1, ElementCategory v2)
        {
            return !v1.Equals(v2);
        }

        public bool Equals(ElementCategory other)
        {
            // Both fields compare ordinally, and a null field does not equal an empty one.
            return string.Equals(_category, other._category) && string.Equals(_objectName, other._objectName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is ElementCategory && Equals((ElementCategory)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null fields hash as 0; the 397 factor mixes the two hashes so that swapped
                // values rarely collide.
                return ((_category != null ? _category.GetHashCode() : 0) * 397) ^ (_objectName != null ? _objectName.GetHashCode() : 0);
            }
        }
    }
}
