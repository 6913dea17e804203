/*
 * Builds static tracking tables for the necessary categories of ResourcesSystem. The static
 * constructor hands InstanceBase<ResourcesSystem>.Execute a callback that, for each name in
 * NecesseryCategoryList, maps every key from the category's Dic() to false and adds a false used
 * flag. GetNecessaryCategory returns a category's map, creating an empty one for unknown names.
 */
using System.Collections.Generic;
using System;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using Zentenex.Helper;
using Object = System.Object;

namespace Zentenex.Modules.ResourcesSystem
{
    public static class ResourcesSystemInspector
    {
        public static Dictionary<string, Dictionary<Object, bool>> necessaryCategories;
        public static Dictionary<string, bool> usedCategories;

        static ResourcesSystemInspector()
        {
            necessaryCategories = new Dictionary<string, Dictionary<Object, bool>>();
            usedCategories = new Dictionary<string, bool>();

            InstanceBase<ResourcesSystem>.Execute(() =>
            {
                foreach (var cat in ResourcesSystem.Instance.NecesseryCategoryList)
                {
                    Dictionary<Object, bool> catdic = new Dictionary<Object, bool>();

                    // Keys are the category's string keys, stored as System.Object, and each value
                    // starts as false.
                    foreach (KeyValuePair<string, Object> item in ResourcesSystem.GetCategory(cat).Dic())
                    {
                        catdic.Add(item.Key, false);
                    }

                    // A repeated run replaces the category's map and resets its flags, while an
                    // existing used flag is kept.
                    if (!necessaryCategories.ContainsKey(cat))
                        necessaryCategories.Add(cat, catdic);
                    else
                        necessaryCategories[cat] = catdic;
                    if (!usedCategories.ContainsKey(cat))
                    {
                        usedCategories.Add(cat, false);
                    }
                }
            });
        }

        /// <summary>
        /// An unknown name gets a stored empty map, so later calls return that same instance.
        /// </summary>
        public static Dictionary<Object, bool> GetNecessaryCategory(string category)
        {
            if (!necessaryCategories.ContainsKey(category))
            {
                necessaryCategories[category] = new Dictionary<Object, bool>();
            }
            return necessaryCategories[category];
        }
    }
}
