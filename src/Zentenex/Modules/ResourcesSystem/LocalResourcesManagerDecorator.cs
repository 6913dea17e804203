/*
 * Wraps each LocalResourcesManager lookup so that it first records, in ResourcesSystemInspector,
 * which categories and which category-object pairs were requested, then delegates unchanged. Base
 * methods call other virtual members, so one request may be recorded several times. Each record
 * only sets a flag to true, so repeats change nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zentenex.Modules.ResourcesSystem
{
    public class LocalResourcesManagerDecorator : Zentenex.Modules.ResourcesSystem.LocalResourcesManager
    {
        public override Zentenex.Helper.PrefabsManager.CategoryBase GetCategory(string v)
        {
            // Records the name exactly as passed and before the lookup, so categories that are not
            // found are recorded too.
            Zentenex.Modules.ResourcesSystem.ResourcesSystemInspector.usedCategories[v] = true;

            return base.GetCategory(v);
        }

        public override void GetObjByTypeAsync<T>(Zentenex.Modules.ResourcesSystem.ElementCategory id, [JetBrains.Annotations.NotNullAttribute] System.Action<T> getPrefabAction, object contex = null)
        {
            ResourcesSystemInspector.GetNecessaryCategory(id.Category)[id.ObjectName] = true;

            base.GetObjByTypeAsync(id, getPrefabAction, contex);
        }

        public override object GetObject(Zentenex.Modules.ResourcesSystem.ElementCategory element)
        {
            ResourcesSystemInspector.GetNecessaryCategory(element.Category)[element.ObjectName] = true;

            return base.GetObject(element);
        }

        public override GameObject GetPrefab(Zentenex.Modules.ResourcesSystem.ElementCategory element)
        {
            // Fills necessaryCategories directly, creating the inner map the first time a category
            // is seen.
            if (!ResourcesSystemInspector.necessaryCategories.ContainsKey(element.Category))
            {
                var d = new Dictionary<object, bool>();
                d.Add(element.ObjectName, true);
                ResourcesSystemInspector.necessaryCategories.Add(element.Category, d);
            }
            else
            {
                ResourcesSystemInspector.necessaryCategories[element.Category][element.ObjectName] = true;
            }

            return base.GetPrefab(element);
        }

        public override void GetPrefabAsync(Zentenex.Modules.ResourcesSystem.ElementCategory elementCategory, [JetBrains.Annotations.NotNullAttribute] System.Action<object> getPrefabAction, object errorObject)
        {
            ResourcesSystemInspector.GetNecessaryCategory(elementCategory.Category)[elementCategory.ObjectName] = true;

            base.GetPrefabAsync(elementCategory, getPrefabAction, errorObject);
        }

        public override void GetPrefabAsync(string id, [JetBrains.Annotations.NotNullAttribute] System.Action<object> getPrefabAction, object contex = null)
        {
            // The id is parsed here only for recording, and the base overload parses it again. An
            // id without a dot throws before anything is recorded.
            var parts = id.Split('.');
            var elementCategory = new ElementCategory(parts[0], parts[1]);

            ResourcesSystemInspector.GetNecessaryCategory(elementCategory.Category)[elementCategory.ObjectName] = true;

            base.GetPrefabAsync(id, getPrefabAction, contex);
        }
    }
}
