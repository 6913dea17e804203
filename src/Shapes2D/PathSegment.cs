/*
 * Stores three points p0, p1 and p2 for one path segment. Either constructor or MakeLinear can
 * place p1 exactly halfway between p0 and p2.
 */
using UnityEngine;

namespace Shapes2D {
    [System.Serializable]
    public struct PathSegment {
        public Vector3 p0;
        public Vector3 p1;
        public Vector3 p2;

        /// <summary>
        /// p0 and p1 arrive as Vector2, so their z is 0, while p2 keeps its z.
        /// </summary>
        public PathSegment(Vector2 p0, Vector2 p1, Vector3 p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        public PathSegment(Vector2 p0, Vector2 p2)
        {
            this.p0 = p0;
            this.p2 = p2;
            this.p1 = p0 + (p2-p0)/2;
        }

        /// <summary>
        /// Clamps only the endpoints into the range -0.5 to 0.5 on x and y; for example x = 0.8
        /// becomes 0.5. p1 is not changed.
        /// </summary>
        public void Clamp()
        {
            p0.x = Mathf.Clamp01(p0.x + 0.5f) - 0.5f;
            p0.y = Mathf.Clamp01(p0.y + 0.5f) - 0.5f;
            p2.x = Mathf.Clamp01(p2.x + 0.5f) - 0.5f;
            p2.y = Mathf.Clamp01(p2.y + 0.5f) - 0.5f;
        }

        public Vector3 midpoint {
            get { return p0 + (p2-p0)/2; }
        }

        public void MakeLinear()
        {
            this.p1 = p0 + (p2-p0)/2;
        }
    }
}
