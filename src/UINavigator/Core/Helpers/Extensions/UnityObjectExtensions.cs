/*
 * Treats destroyed Unity objects like null references.
 */
using UnityEngine;

namespace UINavigator.Core.Helpers.Extensions
{
    public static class UnityObjectExtensions
    {
        public static bool IsNullOrDestroy(this Object target)
        {
            // Unity's overridden equality makes a destroyed object compare equal to null, so
            // either check catches it.
            return target == null || target.Equals(null);
        }
    }
}
