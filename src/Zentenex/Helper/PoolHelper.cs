/*
 * Reuses pooled objects by index while a list is rebuilt. The caller keeps an iterator and starts
 * it at zero. It then calls a GetNext variant once per needed item, which returns the entry at the
 * iterator, or creates one and parents it under content when the list runs out, then activates it
 * and advances the iterator. Afterwards the same iterator goes to DisabeNotUsePool, which hides
 * every leftover entry. Prefab variants build entries with Instantiate and GetComponent, and
 * custom variants build them with the supplied constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Helper
{
    public static class PoolHelper
    {
        /// <summary>
        /// Runs from the iterator to the end, leaving iterator equal to source.Count. Leftover
        /// entries are deactivated and moved to the last sibling places, so active items keep the
        /// front positions.
        /// </summary>
        public static void DisabeNotUsePool<T>(List<T> source, ref int iterator) where T : IPoolObject
        {
            while (iterator < source.Count)
            {
                // SetActive is called only on entries that are still active.
                if (source[iterator].gameObject.activeSelf)
                {
                    source[iterator].gameObject.SetActive(false);
                }

                source[iterator].transform.SetAsLastSibling();
                iterator++;
            }
        }

        public static void DisabeNotUsePool(List<Transform> source, ref int iterator)
        {
            while (iterator < source.Count)
            {
                if (source[iterator].gameObject.activeSelf)
                {
                    source[iterator].gameObject.SetActive(false);
                }

                source[iterator].transform.SetAsLastSibling();
                iterator++;
            }
        }

        /// <summary>
        /// basePrefab must carry a T component, because the new entry's transform is read straight
        /// away. With iteratorIsContent the sibling index equals the pool index, which lines up
        /// only when this pool alone fills content.
        /// </summary>
        public static T GetNextElement<T>(List<T> source, GameObject basePrefab, ref int iterator, Transform content, bool iteratorIsContent) where T : MonoBehaviour
        {
            if (iterator >= source.Count)
            {
                source.Add(GameObject.Instantiate(basePrefab).GetComponent<T>());
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position under the new parent.
                source[iterator].transform.SetParent(content, false);
            }

            if (iteratorIsContent)
            {
                source[iterator].transform.SetSiblingIndex(iterator);
            }

            source[iterator].gameObject.SetActive(true);
            return source[iterator++];
        }

        /// <summary>
        /// contentIterator is a separate sibling counter, so several pools can interleave under one
        /// content parent: pool index 2 may land at sibling 5.
        /// </summary>
        public static T GetNextElement<T>(List<T> source, GameObject basePrefab, ref int iterator, Transform content, ref int contentIterator) where T : MonoBehaviour
        {
            if (iterator >= source.Count)
            {
                source.Add(GameObject.Instantiate(basePrefab).GetComponent<T>());
                source[iterator].transform.SetParent(content, false);
            }

            source[iterator].transform.SetSiblingIndex(contentIterator++);

            if (!source[iterator].gameObject.activeSelf)
            {
                source[iterator].gameObject.SetActive(true);
            }

            return source[iterator++];
        }

        public static T GetNextElement<T>(List<T> source, GameObject basePrefab, ref int iterator, Transform content) where T : UnityEngine.MonoBehaviour
        {
            if (iterator >= source.Count)
            {
                source.Add(GameObject.Instantiate(basePrefab).GetComponent<T>());
                source[iterator].transform.SetParent(content, false);
            }

            source[iterator].gameObject.SetActive(true);
            return source[iterator++];
        }

        /// <summary>
        /// Never creates entries. Past the end it returns a new NullPoolObject and leaves the
        /// iterator unchanged, so callers test isNull.
        /// </summary>
        public static IPoolObject GetNextCustomElementOrNull<T>(List<T> source, ref int iterator) where T : IPoolObject
        {
            if (iterator >= source.Count)
            {
                return new NullPoolObject();
            }

            source[iterator].gameObject.SetActive(true);
            return source[iterator++];
        }

        public static T GetNextCustomElement<T>(List<T> source, Func<T> constructor, ref int iterator, Transform content, bool iteratorIsContent) where T : IPoolObject
        {
            if (iterator >= source.Count)
            {
                source.Add(constructor.Invoke());
                source[iterator].transform.SetParent(content, false);
            }

            if (iteratorIsContent)
            {
                source[iterator].transform.SetSiblingIndex(iterator);
            }
            source[iterator].gameObject.SetActive(true);
            return source[iterator++];
        }

        public static T GetNextCustomElement<T>(List<T> source, Func<T> constructor, ref int iterator, Transform content, ref int contentIterator) where T : IPoolObject
        {
            if (iterator >= source.Count)
            {
                source.Add(constructor.Invoke());
                source[iterator].transform.SetParent(content, false);
            }

            source[iterator].transform.SetSiblingIndex(contentIterator++);
            source[iterator].gameObject.SetActive(true);
            return source[iterator++];
        }

        public static T GetNextCustomElement<T>(List<T> source, Func<T> constructor, ref int iterator, Transform content) where T : IPoolObject
        {
            if (iterator >= source.Count)
            {
                source.Add(constructor.Invoke());
                source[iterator].transform.SetParent(content, false);
            }

            source[iterator].gameObject.SetActive(true);
            return source[iterator++];
        }
    }
}
