/*
 * Builds a slash-joined hierarchy path for a transform from the root down, e.g.
 * "Root/Panel/Button".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Reused across calls to avoid allocating a list each time, so GetPath is not meant for
        /// use from several threads at once.
        /// </summary>
        private static List<string> _tmpList;

        public static string GetPath(this Transform tr)
        {
            if (_tmpList == null)
            {
                _tmpList = new List<string>();
            }
            else
            {
                _tmpList.Clear();
            }

            var transform = tr;
            // Names are collected leaf first and Reverse puts the root first; a null or destroyed
            // start gives an empty string.
            while (transform != null && !transform.Equals(null))
            {
                _tmpList.Add(transform.name);
                transform = transform.parent;
            }
            if (_tmpList.Count == 0)
            {
                return string.Empty;
            }
            _tmpList.Reverse();

            return string.Join("/", _tmpList.ToArray());
        }
    }
}
