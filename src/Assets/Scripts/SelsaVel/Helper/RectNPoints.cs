/*
 * Spreads a grid of sample points evenly over a rectangle and counts how many of another grid's
 * points fall inside this one's rectangle. Every constructor funnels into the private Resize,
 * which stores the rect, resets both offsets and refills the point array. The corner-based forms
 * read a flat rectangle from the x and z of corners 0 and 2. Movement is tracked apart from the
 * points: UpdatePosition and SetBeginOffset add offsets that Contains applies to the other grid's
 * points.
 */
using UnityEngine;

namespace Assets.Scripts.SelsaVel.Helper
{
    [System.Serializable]
    public class RectNPoints
    {
        private float _height;
        private float _width;

        public RectNPoints(UnityEngine.Rect rect)
            : this(rect, new Vector2(3, 3))
        {
        }

        /// <summary>
        /// Corner 0 gives the minimum, and corner 2 minus corner 0 gives the size, with world z
        /// used as the rect's y.
        /// </summary>
        public RectNPoints(Vector3[] corners, Vector2 map)
            : this(new Rect(new Vector2(corners[0].x, corners[0].z), new Vector2(corners[2].x, corners[2].z) - new Vector2(corners[0].x, corners[0].z)), map)
        {
        }

        public RectNPoints(Vector3[] corners)
            : this(corners, new Vector2(3, 3))
        {
        }

        /// <summary>
        /// Returns the internal array itself, not a copy.
        /// </summary>
        public Vector2[] Points
        {
            get { return _points; }
        }

        public Vector2 Offset { get; private set; }

        public UnityEngine.Rect Rect
        {
            get { return _rect; }
        }

        public RectNPoints(Rect rect, Vector2 map)
        {
            Resize(rect, map);
        }

        public float Height
        {
            get { return _height; }
        }

        internal Vector2 GetOffset()
        {
            return _beginOffset + Offset;
        }

        public float Width
        {
            get { return _width; }
        }

        Rect _rect;
        Vector2[] _points;

        void Resize(UnityEngine.Rect rect, Vector2 map)
        {
            _rect = rect;
            Offset = Vector2.zero;
            _beginOffset = Vector2.zero;

            // Grid counts are truncated from map, so (2.7, 3) gives 2 by 3 points.
            int m_1_wich = (int)map.x;
            int m_1_height = (int)map.y;
            int m_length = m_1_wich * m_1_height;

            if (_points == null || _points.Length != m_length)
            {
                _points = new Vector2[(m_1_wich) * (m_1_height)];
            }

            _width = rect.width;
            _height = rect.height;

            int currentIndex = 0;
            for (int x = 0; x < m_1_wich; x++)
            {
                for (int y = 0; y < m_1_height; y++)
                {
                    // Points include both edges, and a single column or row sits at the middle.
                    // For rect x 0..10, y 0..4 and map (3,3), x takes 0, 5, 10 and y takes 0, 2,
                    // 4, stored x-major so index 1 is (0,2).
                    float f_1_x = m_1_wich == 1 ? 0.5f : ((float)x / ((float)map.x - 1.0f));
                    float f_1_y = m_1_height == 1 ? 0.5f : ((float)y / ((float)map.y - 1.0f));
                    _points[currentIndex] = new Vector2(Mathf.Lerp(rect.xMin, rect.xMax, f_1_x), Mathf.Lerp(rect.yMin, rect.yMax, f_1_y));
                    currentIndex++;
                }
            }
        }

        public void Resize(Vector3[] corners, Vector2 map)
        {
            Rect rect = new Rect(new Vector2(corners[0].x, corners[0].z), new Vector2(corners[2].x, corners[2].z) - new Vector2(corners[0].x, corners[0].z));
            Resize(rect, map);
        }

        /// <summary>
        /// Tests the other grid's points, shifted by its Offset plus begin offset, against this
        /// rect as stored, without this instance's offsets. Rect.Contains excludes the xMax and
        /// yMax edges, so two identical 3 by 3 grids with no offsets count 4, not 9.
        /// </summary>
        public int Contains(RectNPoints rect)
        {
            int result = 0;
            Vector2[] _2_points = rect.Points;
            Vector2 _2_offset = (rect.Offset + rect._beginOffset);
            for (int h = 0; h < _2_points.Length; h++)
            {
                if (_rect.Contains(_2_points[h] + _2_offset))
                {
                    result += 1;
                }
            }

            return result;
        }

        public void SetBeginOffset(Vector2 offset)
        {
            this._beginOffset = offset;
        }

        internal void UpdatePosition(Vector3 vector3)
        {
            Vector2 offset = new Vector2(vector3.x, vector3.z);
            this.Offset += offset;
        }

        Vector2 _beginOffset;
    }
}
