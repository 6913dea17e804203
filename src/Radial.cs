/*
 * The context menu item "update" lays the children out on an ellipse with radii _size. Each child
 * is rotated about Z to its angle.
 */
using UnityEngine;

public class Radial : MonoBehaviour
{
    [SerializeField] private Vector2 _size = Vector2.one;

    [ContextMenu("update")]
    private void calc()
    {
        Transform t = transform;
        // Needs at least two children; one child would make the divisor below zero.
        if (t.childCount <= 1)
            return;

        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);

            // Angles spread over 0 to 360 inclusive; 5 children get 0, 90, 180, 270 and 360
            // degrees.
            float angle = Mathf.Lerp(0, 360, i / (t.childCount - 1f)) * Mathf.Deg2Rad;
            Vector2 pos = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

            pos.Scale(_size);

            child.localEulerAngles = Vector3.zero + Vector3.forward * angle * Mathf.Rad2Deg;
            child.localPosition = pos;
        }
    }
}
