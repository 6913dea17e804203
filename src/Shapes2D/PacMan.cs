/*
 * Opens and closes a Shape's pie-like mouth. It moves startAngle between 0 and degrees at speed
 * degrees per second, and keeps endAngle mirrored at 360 minus startAngle. With the defaults, one
 * opening takes about 0.44 s.
 */
using UnityEngine;

namespace Shapes2D
{
    public class PacMan : MonoBehaviour
    {
        Shape shape;
        bool dir;
        public float degrees = 20;
        public float speed = 45;

        void Awake()
        {
            shape = GetComponent<Shape>();
        }

        void Update()
        {
            float mul = (dir) ? 1 : -1;
            float d = Time.deltaTime*speed*mul;
            shape.settings.startAngle = Mathf.Clamp(shape.settings.startAngle + d, 0, degrees);
            shape.settings.endAngle = 360f - shape.settings.startAngle;
            // The direction flips at either bound. Starting with dir false, the first frame clamps
            // to 0 and flips to opening.
            if (shape.settings.startAngle >= degrees || shape.settings.startAngle == 0) dir = !dir;
        }
    }
}
