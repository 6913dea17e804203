/*
 * Lets the mouse drag the main orthographic camera and toggle zoom by double-click. A press stores
 * the cursor and camera positions. While the button is held, each LateUpdate converts the cursor's
 * movement into a world offset and moves the camera from its stored position. The scene therefore
 * follows the cursor.
 */
using UnityEngine;

namespace Shapes2D
{
    public class DragCamera : MonoBehaviour
    {
        Vector3 anchor;
        Vector3 origin;
        bool dragging, zoomed;
        float lastClick;

        void LateUpdate()
        {
            if (Input.GetMouseButtonDown(0))
            {
                float time = Time.time;
                // Two presses less than 0.3 s apart switch between close zoom and normal size. A
                // double-click also begins a drag.
                if (time - lastClick < .3f)
                {
                    zoomed = !zoomed;
                    if (zoomed) Camera.main.orthographicSize = 1f;
                    else Camera.main.orthographicSize = 7.35f;
                }
                lastClick = time;
                dragging = true;
                anchor = Input.mousePosition;
                origin = Camera.main.transform.position;
            }
            if (Input.GetMouseButtonUp(0))
            {
                dragging = false;
            }

            if (dragging)
            {
                // The half-screen shift makes zero cursor movement map to the screen centre, so
                // subtracting the camera's x and y leaves only the world-space drag distance.
                Vector3 offset = Camera.main.ScreenToWorldPoint(Input.mousePosition - anchor - new Vector3(-Screen.width / 2, -Screen.height / 2, Camera.main.transform.position.z)) - new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
                Camera.main.transform.position = origin - offset;
            }
        }
    }
}
