/*
 * Extension methods that read a RectTransform's world corners to find named edge points, move the
 * transform so a chosen point lands on a target, and build an axis-aligned world Rect. Each method
 * takes an optional corners array. When it is null, the corners are fetched into one shared static
 * buffer; otherwise the given array is used as is and must already hold this transform's world
 * corners.
 */
using UnityEngine;

namespace Zentenex.Helper
{
    public static class TransformHelper
    {
        public enum Direction
        {
            TopLeft,
            Top,
            TopRight,

            BottomLeft,
            Bottom,
            BottomRight,

            Left,
            Right,

            Center
        }

        static readonly Vector3[] Corners = new Vector3[4];

        /// <summary>
        /// Shifts position by the gap between the chosen point and postion: with BottomLeft at (10,
        /// 20) and postion (0, 0), the transform moves by (-10, -20). The casts give z 0, so depth
        /// is unchanged. A passed corners array no longer matches the transform after the move.
        /// </summary>
        public static void ChangePosition(this RectTransform transform, Vector2 postion, Direction direction, Vector3[] corners = null)
        {
            Vector3[] _corners = corners == null ? TransformHelper.Corners : corners;

            if (corners == null)
            {
                transform.GetWorldCorners(_corners);
            }

            Vector2 corner = transform.GetCorner(direction, _corners);
            transform.position -= (Vector3)corner;
            transform.position += (Vector3)postion;
            // Recomputes the rect at once, so reads later in the same frame see the new position.
            transform.ForceUpdateRectTransforms();
        }

        public static Vector2 GetCorner(this RectTransform transform, Direction dir, Vector3[] corners = null)
        {
            Vector3[] _corners = corners == null ? TransformHelper.Corners : corners;
            if (corners == null)
            {
                transform.GetWorldCorners(_corners);
            }

            // Every direction is handled; unknown values fall through to Vector2.zero. World
            // corners run bottom-left, top-left, top-right, bottom-right.
            switch (dir)
            {
                case Direction.Left:
                    {
                        // Side points and the center combine coordinates from different corners,
                        // which gives the true midpoints when the rect is unrotated.
                        return new Vector2(_corners[0].x, (_corners[0].y + _corners[1].y) / 2.0f);
                    }
                case Direction.Right:
                    {
                        return new Vector2(_corners[3].x, (_corners[0].y + _corners[1].y) / 2.0f);
                    }
                case Direction.Top:
                    {
                        return new Vector2((_corners[0].x + _corners[3].x) / 2.0f, _corners[1].y);
                    }
                case Direction.Bottom:
                    {
                        return new Vector2((_corners[0].x + _corners[3].x) / 2.0f, _corners[0].y);
                    }
                case Direction.BottomLeft:
                    {
                        return _corners[0];
                    }
                case Direction.BottomRight:
                    {
                        return _corners[3];
                    }
                case Direction.TopLeft:
                    {
                        return _corners[1];
                    }
                case Direction.TopRight:
                    {
                        return _corners[2];
                    }
                case Direction.Center:
                    {
                        return new Vector2((_corners[0].x + _corners[3].x) / 2.0f, (_corners[0].y + _corners[1].y) / 2.0f);
                    }
            }

            return Vector2.zero;
        }

        public static Rect GetWorldRect(this RectTransform transform, Vector3[] corners = null)
        {
            Vector3[] _corners = corners == null ? TransformHelper.Corners : corners;
            if (corners == null)
            {
                transform.GetWorldCorners(_corners);
            }

            // Width and height are absolute differences from corner 0, so they are never negative.
            return new Rect(_corners[0].x, _corners[0].y, Mathf.Abs(_corners[2].x - _corners[0].x), Mathf.Abs(_corners[1].y - _corners[0].y));
        }
    }
}
