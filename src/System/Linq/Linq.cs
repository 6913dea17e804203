/*
 * Adds a TakeLast extension for lists, yielding up to takeCount elements from the end, last first.
 */
using System;
using System.Collections.Generic;

namespace System.Linq
{
    public static class Linq
    {
        /// <summary>
        /// As an iterator method, its argument checks run only when enumeration starts, not at the
        /// call. Example: [a, b, c, d] with 2 yields d then c, and a count above Count yields the
        /// whole list reversed.
        /// </summary>
        public static IEnumerable<T> TakeLast<T>(this IList<T> source, int takeCount)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (takeCount < 0)
            {
                throw new ArgumentOutOfRangeException("takeCount", "must not be negative");
            }
            if(takeCount == 0)
            {
                yield break;
            }
            for (int i = source.Count - 1, iMin = Math.Max(0, source.Count - takeCount); i >= iMin; --i)
            {
                yield return source[i];
            }
        }
    }
}
