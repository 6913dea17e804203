/*
 * Tracks the world corners of one RectTransform and compares them with the viewport corners from
 * ViewContent. From this it decides whether the object still reaches into view on a given side.
 * Corners are recomputed at most once per frame by the cached accessors, or on demand by
 * GetVisible. They are normalized to the order bottom-left, top-left, top-right, bottom-right
 * before use.
 */
using System;
using UnityEngine;
using Zentenex.Helper;

namespace Zentenex.Modules.InfiniteScroll
{
    public class VisibleObject:IDisposable
    {
        /// <summary>
        /// Shared scratch array for the static NormalizeCorner, guarded by a lock.
        /// </summary>
        private static readonly  Vector3[] _tmpCorrner = new Vector3[4];

        private readonly ViewContent _viewContent;
        private RectTransform _tr;
        /// <summary>
        /// Starts at -1 so the first cached query always calculates.
        /// </summary>
        private int _currantFrame = -1;
        private readonly Vector3[] _currentPositionsCorners = new Vector3[4];

        public VisibleObject(ViewContent content, RectTransform tr)
        {
            _viewContent = content;
            _tr = tr;
        }

        /// <summary>
        /// Forces a recalculation, so a move made earlier in the same frame is seen.
        /// </summary>
        public bool GetVisible(TransformHelper.Direction dir)
        {
            Calc();
            return GetCachigVisible(dir);
        }

        public bool GetCachigVisible(TransformHelper.Direction dir)
        {
            if (Time.frameCount != _currantFrame)
                Calc();

            Vector3[] COW = _viewContent.CurrentCorners;
        
            switch (dir)
            {
                case TransformHelper.Direction.Bottom:
                    // Visible toward the bottom while the viewport's bottom is below the object's
                    // top; a viewport bottom at y=0 and an object top at y=5 give true.
                    return COW[0].y < _currentPositionsCorners[1].y;
                     
                case TransformHelper.Direction.Top:
                    return COW[1].y > _currentPositionsCorners[0].y;
                    
                case TransformHelper.Direction.Left:
                    return COW[0].x < _currentPositionsCorners[3].x;
                    
                case TransformHelper.Direction.Right:
                    return COW[3].x > _currentPositionsCorners[0].x;
                    
                default:
                    return false;         
            }

        }

        /// <summary>
        /// Reorders the four points in place. Index 0 takes the lowest x and y, 1 the lowest x and
        /// highest y, 2 the highest x and y, and 3 the highest x and lowest y.
        /// </summary>
        public static void NormalizeCorner(Vector3[] corrner)
        {
            lock (_tmpCorrner)
            {
                for (int i = 0; i < 4; i++)
                {
                    _tmpCorrner[i] = corrner[i];
                }

                for (int i = 0; i < 4; i++)
                {
                    if (corrner[i].x <= _tmpCorrner[0].x && corrner[i].y <= _tmpCorrner[0].y)
                    {
                        _tmpCorrner[0] = corrner[i];
                    }
                    if (corrner[i].x <= _tmpCorrner[1].x && corrner[i].y >= _tmpCorrner[1].y)
                    {
                        _tmpCorrner[1] = corrner[i];
                    }

                    if (corrner[i].x >= _tmpCorrner[2].x && corrner[i].y >= _tmpCorrner[2].y)
                    {
                        _tmpCorrner[2] = corrner[i];
                    }

                    if (corrner[i].x >= _tmpCorrner[3].x && corrner[i].y <= _tmpCorrner[3].y)
                    {
                        _tmpCorrner[3] = corrner[i];
                    }
                }

                for (int i = 0; i < 4; i++)
                {
                    corrner[i] = _tmpCorrner[i];
                }
            }
        }

        public Vector2 GetCorner(TransformHelper.Direction dir)
        {
            // Uses the cached corners when they were already calculated this frame.
            if(Time.frameCount != _currantFrame)
                Calc();

            return TransformHelper.GetCorner(null, dir, _currentPositionsCorners);
        }

        private void Calc()
        {
            _currantFrame = Time.frameCount;
            _tr.GetWorldCorners(_currentPositionsCorners);

            NormalizeCorner(_currentPositionsCorners);
        }

        public void Dispose()
        {
            // After this the transform reference is gone, so the object must not be queried again.
            _tr = null;
        }
    }
}
