/*
 * Extension helpers for Unity components: null checks that also catch destroyed objects, and
 * BindIfNeed overloads that fill a reference field with a GetComponent lookup only while the field
 * is still null. The lookup can run on the source itself, on a child by index, or on a descendant
 * found by name through FindChildDeep.
 */
using UnityEngine;
using Zentenex.Helper;

namespace Assets.Scripts.Extensions
{
    public static class MonoBehaviourExtensions
    {
        public static bool IsDestroy(this Component scr)
        {
            // A destroyed Unity object compares equal to null, so this reports both a missing and
            // a destroyed component as true.
            return scr == null || scr.Equals(null);
        }
       
        public static bool IsDestroyGameObjectOrScr(this Component scr)
        {
            // Also true when the component still exists but its GameObject converts to false, as
            // Unity does for a destroyed object.
            return IsDestroy(scr) || !scr.gameObject;
        }

        public static void BindIfNeed<T>(this GameObject source, ref T component) where T : Component
        {
            // Only a null field is filled; a field that already holds a component keeps it, so
            // calling this on every use costs one check.
            if (component == null)
            {
                component = source.GetComponent<T>();
            }
        }

        public static void BindIfNeed<T>(this GameObject source, ref T component, int childIndex) where T : Component
        {
            if (component == null)
            {
                // GetChild throws when childIndex is outside 0 to childCount - 1; a child without
                // a T leaves the field null.
                component = source.transform.GetChild(childIndex).GetComponent<T>();
            }
        }

        public static void BindIfNeed<T>(this GameObject source, ref T component, string childName) where T : Component
        {
            if (component == null)
            {
                component = source.transform.FindChildDeep(childName).GetComponent<T>();
            }
        }
        
        public static void BindIfNeed<T>(this Component source, ref T component) where T : Component
        {
            if (component == null)
            {
                component = source.GetComponent<T>();
            }
        }

        public static void BindIfNeed<T>(this Component source, ref T component, int childIndex) where T : Component
        {
            if (component == null)
            {
                component = source.transform.GetChild(childIndex).GetComponent<T>();
            }
        }

        public static void BindIfNeed<T>(this Component source, ref T component, string childName) where T : Component
        {
            if (component == null)
            {
                component = source.transform.FindChildDeep(childName).GetComponent<T>();
            }
        }
        
        
        /// <summary>
        /// The first argument is not used; the lookup runs on source, so a component can bind a
        /// field from another object's components.
        /// </summary>
        public static void BindIfNeed<T>(this Component scr, Component source, ref T component) where T : Component
        {
            source.BindIfNeed(ref component);
        }
    }
}
