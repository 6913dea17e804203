/*
 * Fits the attached camera's viewport to the screen's safe area. On the first pre-render after
 * being enabled, pixelRect is set to Screen.safeArea and the component disables itself, so the
 * area is applied once per enable.
 */
using UnityEngine;

[RequireComponent(typeof (Camera))]
public class SetCanvasBounds : MonoBehaviour
{
    private Camera _camera;

    private Camera CameraLink
    {
        get
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
                if (_camera == null)
                {
                    return null;
                }

            }
            return _camera;
        }
    }

    private void ApplySafeArea(Rect area)
    {
        Camera cameraLink = CameraLink;
        if (cameraLink == null)
        {
            return;
        }
        cameraLink.pixelRect = area;
        // Once disabled, OnPreRender stops being called, so later safe-area changes apply only
        // after the component is enabled again.
        enabled = false;
    }

    void OnEnable()
    {
    }

    void OnPreRender()
    {
        ApplySafeArea(Screen.safeArea);
    }
}
