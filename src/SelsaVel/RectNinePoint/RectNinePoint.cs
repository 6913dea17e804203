/*
 * Describes an axis-aligned rectangle by nine points: four corners, four edge midpoints and the
 * centre. Each point can be reached by name or by an index that runs 0 to 7 clockwise from
 * bottom-left, with 8 for the centre. An instance can be built from a Rect, from two opposite
 * corners, or from a corner array whose x and z are used as 2D coordinates. Contains counts how
 * many of another instance's nine points fall inside this one's Rect.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SelsaVel.RectNinePoint
{
    [Serializable]
    public class RectNinePoint
    {
        private readonly float _height;
        private readonly float _width;
        /// <summary>
        /// Kept for Contains; it is set only by the constructors, so changing the point properties
        /// later does not move it.
        /// </summary>
        private Rect _rect;

        /// <summary>
        /// Reads x and z of corners[2] as top-right and of corners[0] as bottom-left, so y is
        /// dropped; the array needs at least three entries.
        /// </summary>
        public RectNinePoint(Vector3[] corners): this(
            new Vector2(corners[2].x, corners[2].z),
            new Vector2(corners[0].x, corners[0].z))
        {
        }
        public RectNinePoint(Rect rect)
        {
            _rect = rect;
            _height = rect.height;
            _width = rect.width;
            this[0] = rect.position;
            this[1] = new Vector2(rect.x, rect.center.y);
            this[2] = new Vector2(rect.x, rect.yMax);
            this[3] = new Vector2(rect.center.x, rect.yMax);
            // rect.max is the top-right corner with y pointing up, and rect.position is the
            // bottom-left corner.
            this[4] = rect.max;
            this[5] = new Vector2(rect.xMax, rect.center.y);
            this[6] = new Vector2(rect.xMax, rect.y);
            this[7] = new Vector2(rect.center.x, rect.y);
            this[8] = rect.center;
        }

        public RectNinePoint(Vector2 topRight,Vector2 bottomLeft)
        {
            this[0] = bottomLeft;
            this[2] = new Vector2(bottomLeft.x, topRight.y);
            this[4] = topRight;
            this[6] = new Vector2(topRight.x, bottomLeft.y);

            // Width and height are distances, so they are never negative. For example, bottomLeft
            // (0,0) and topRight (4,2) give a width of 4, a height of 2 and a centre of (2,1).
            _height = Vector2.Distance(this[2], this[0]);
            _width = Vector2.Distance(this[0], this[6]);

            _rect = new Rect(this[0], new Vector2(_width,_height));

            // Height and Width return the fields just set above, so they are already valid here.
            var halfHeight = Height / 2f;
            var halfWidth = Width / 2f;
            
            this[7] = new Vector2(this[0].x + halfWidth, this[0].y);
            this[1] = new Vector2(this[0].x, this[0].y + halfHeight);
            this[8] = new Vector2(this[7].x, this[1].y);
            // TopLeft plus half the width gives the top edge's midpoint when topRight lies to the
            // right of and above bottomLeft.
            this[3] = new Vector2(this[2].x + halfWidth, this[2].y);
            this[5] = new Vector2(this[6].x, this[6].y + halfHeight);

        }

        public float Height => _height;
        public float Width => _width;

        public Vector2 TopLeft { get; set; }
        public Vector2 TopRight { get; set; }
        public Vector2 BottomLeft { get; set; }
        public Vector2 BottomRight { get; set; }

        public Vector2 MiddleLeft { get; set; }
        public Vector2 MiddleRigth { get; set; }
        public Vector2 MiddleTop { get; set; }
        public Vector2 MiddleBottom { get; set; }
        public Vector2 Center { get; set; }

        public Vector2 this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return BottomLeft;

                    case 1:
                        return MiddleLeft;

                    case 2:
                        return TopLeft;

                    case 3:
                        return MiddleTop;

                    case 4:
                        return TopRight;

                    case 5:
                        return MiddleRigth;

                    case 6:
                        return BottomRight;

                    case 7:
                        return MiddleBottom;

                    case 8:
                        return Center;

                    default:
                        // An index outside 0..8 throws on read, while the setter below ignores it.
                        throw new ArgumentException("Index out of bounds");
                }
            }
            set
            {
                switch (index)
                {
                    case 0:
                        BottomLeft = value;
                        break;

                    case 1:
                        MiddleLeft = value;
                        break;

                    case 2:
                        TopLeft = value;
                        break;

                    case 3:
                        MiddleTop = value;
                        break;

                    case 4:
                        TopRight = value;
                        break;

                    case 5:
                        MiddleRigth = value;
                        break;

                    case 6:
                        BottomRight = value;
                        break;

                    case 7:
                        MiddleBottom = value;
                        break;

                    case 8:
                        Center = value;
                        break;

                    default:
                        break;
                }
            } 
        }

        /// <summary>
        /// Returns 0 to 9. Rect.Contains includes the min edges but excludes the max edges, so an
        /// identical rectangle gives 4: bottom-left, middle-left, middle-bottom and centre.
        /// </summary>
        public int Contains(RectNinePoint rectNine)
        {
            var contains = 0;
            for (var i = 0; i < 9; i++)
            {
                if(_rect.Contains(rectNine[i]))
                    contains++;
            }

            return contains;
        }
    }
}
