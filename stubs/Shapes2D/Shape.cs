// Stand-in for Shapes2D (2D shape asset): the Shape component's settings and InputUtils; no shape is drawn.
using UnityEngine;

namespace Shapes2D
{
    /// <summary>Keeps the shape's settings; the drawing itself (a shader in the asset) is not rebuilt.</summary>
    public class Shape : MonoBehaviour
    {
        public ShapeSettings settings = new ShapeSettings();
    }

    [System.Serializable]
    public class ShapeSettings
    {
        public float startAngle;
        public float endAngle = 360f;
        public Color outlineColor = Color.black;
        public float outlineSize;
    }

    public static class InputUtils
    {
        /// <summary>True in the frame the left mouse button went down or a first touch began.</summary>
        public static bool MouseDownOrTap()
        {
            return Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
        }

        /// <summary>The first touch's screen position, or the mouse's when nothing touches.</summary>
        public static Vector2 MouseOrTapPosition()
        {
            return Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
        }

        /// <summary>The point of the main camera's view under the screen position, on the z = 0 plane.</summary>
        public static Vector3 InputToWorldPosition(Vector2 screenPosition)
        {
            Camera camera = Camera.main;
            Vector3 world = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, -camera.transform.position.z));
            world.z = 0f;
            return world;
        }
    }
}
