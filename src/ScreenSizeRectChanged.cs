/*
 * Sizes a RectTransform to the camera's visible width at the object's depth, less an offset chosen
 * by screen aspect, on Awake or from the context menu, and can place the object horizontally by a
 * viewport fraction.
 */
#pragma warning disable

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenSizeRectChanged : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float Position;
    public OffsetSetting[] Offsets;
    public float OffsetUnknow;

    private void Awake()
    {
        Resize();
    }

    [ContextMenu("Resize")]
    private void Resize()
    {
        var rect = (RectTransform)transform;

        var center = Camera.main.WorldToViewportPoint(transform.position);
        var right = Camera.main.ViewportToWorldPoint(new Vector3(1, center.y, center.z));
        var left = Camera.main.ViewportToWorldPoint(new Vector3(0, center.y, center.z));
        var screenFix = Camera.main.aspect;
        // An offset applies when its Resolution's width-to-height ratio approximately equals
        // Camera.main.aspect, e.g. 1920 by 1080 against a 16:9 screen; the first match wins,
        // otherwise OffsetUnknow is used.
        var offset = Offsets.FirstOrDefault(setting => Mathf.Approximately(setting.Resolution.x / setting.Resolution.y, screenFix));
        var newSize = offset == null ? OffsetUnknow : offset.Offset;

        // Dividing the world-space span by lossyScale.x converts it to the rect's local units
        // before the offset is subtracted.
        rect.sizeDelta = new Vector2((right.x - left.x) / transform.lossyScale.x - newSize, rect.sizeDelta.y);

    }

    [ContextMenu("SetPosition")]
    public void SetPositionDebug()
    {
        var center = Camera.main.WorldToViewportPoint(transform.position);
        // Position is a viewport fraction, 0 at the left edge, 1 at the right and 0.5 at the
        // center, while the object's height and depth are kept.
        center.x = Position;
        transform.position = Camera.main.ViewportToWorldPoint(center);
        var rect = (RectTransform)transform;
        rect.ForceUpdateRectTransforms();
    }

    [Serializable]
    public class OffsetSetting
    {
        public string Name;
        public Vector2 Resolution;
        public float Offset;
    }
}
