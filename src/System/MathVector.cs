/*
 * Divides vectors component by component, e.g. (4,9) by (2,3) gives (2,3). A zero divisor
 * component yields float infinity or NaN.
 */
using UnityEngine;

namespace System
{
    public static class MathVector
    {
        public static Vector2 Division(this Vector2 v1, Vector2 v2)
        {
            return new Vector2(v1.x / v2.x, v1.y / v2.y);
        }

        public static Vector3 Division(this Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z);
        }
    }
}
