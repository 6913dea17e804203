/*
 * Recursive search helpers over Unity's transform hierarchy. FindChildDeep tries Transform.Find on
 * a node first, then goes into its children in index order and returns the first match. The
 * GameObject overload returns that match's gameObject. FindChildDeepContains matches on part of a
 * name, including the starting node itself. FindComponentInParentDeepUp walks up the ancestors,
 * not including the node itself, to the nearest one that has T. FindComponentsInChildDeep collects
 * T from the descendants but does not look below a child that has T.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentenex.Helper
{
    public static class TransformExtensions
    {
        public static Transform FindChildDeep(this Transform tr, string name)
        {
            // Find also accepts slash paths, so a name like "A/B" matches a relative path from
            // this node.
            Transform result = tr.Find(name);
            if (result != null)
                return result;

            // Each node's direct children are checked before any grandchild. Example: a direct
            // child named X is found before a deeper X under child 0.
            for (int i = 0; i < tr.childCount; i++)
            {
                result = FindChildDeep(tr.GetChild(i), name);
                if (result != null)
                    break;
            }

            return result;
        }

        public static GameObject FindChildDeep(this GameObject tr, string name)
        {
            Transform result = tr.transform.Find(name);
            if (result != null)
                return result.gameObject;

            for (int i = 0; i < tr.transform.childCount; i++)
            {
                // The search below the first level goes through the Transform overload.
                result = FindChildDeep(tr.transform.GetChild(i), name);
                if (result != null)
                    break;
            }

            return result==null ? null : result.gameObject;
        }

        public static Transform FindChildDeepContains(this Transform tr, string find)
        {
            if (tr == null)
                return null;

            // IndexOf(string) is culture-sensitive. An empty find string returns 0, so the
            // starting node itself matches.
            Transform result = tr.name.IndexOf(find) >= 0 ? tr : null;
            if (result != null)
                return result;

            for (int i = 0; i < tr.childCount; i++)
            {
                result = FindChildDeepContains(tr.GetChild(i), find);
                if (result != null)
                    break;
            }

            return result;
        }

        public static T FindComponentInParentDeepUp<T>(this Transform tr) where T : Component
        {
            // Starts at the parent, so a T on tr itself is ignored. For a root transform the
            // result is null.
            if (tr.parent != null)
            {
                var component = tr.parent.GetComponent<T>();

                if (component != null)
                {
                    return component;
                }

                return FindComponentInParentDeepUp<T>(tr.parent);
            }

            return null;
        }
        
        public static T[] FindComponentsInChildDeep<T>(this Transform tr) where T : Component
        {
            var list = new List<T>();
            for (int i = 0; i < tr.childCount; i++)
            {
                var t = tr.GetChild(i);
                if (t != null)
                {
                    var component = t.GetComponent<T>();

                    if (component != null)
                    {
                        list.Add(component);
                    }
                    else
                    {
                        // Only children without T are searched further. Example: with A→B(T)→C(T),
                        // calling from A returns only B's component.
                        list.AddRange(FindComponentsInChildDeep<T>(t));
                    }
                }
            }

            return list.ToArray();
        }
    }
}
