/*
 * Declares a MonoBehaviour with an empty Awake and an empty generic SetValue method.
 */
using UnityEngine;

public class ViewBinder : MonoBehaviour
{
    public void Awake()
    {
    }

    private void SetValue<T>() where T : MonoBehaviour
    {
    }
}
