/*
 * Holds an integer priority set in the Inspector and exposes it read-only through Priority.
 */
using UnityEngine;

public class LayoutPriority : MonoBehaviour
{
    [SerializeField]
    private int _priority;

    public int Priority
    {
        get
        {
            return _priority;
        }
    }
}
