/*
 * Virtualized scroll list over a data count supplied by a subclass. ReloadData creates cells from
 * index 0 until a few beyond the viewport exist, then sizes the content along the scroll axis.
 * CheckCellsForVisibility compares each cell's visibility with the last recorded state. When a
 * cell near the tail becomes visible, it reuses the head cell for the next data index; near the
 * head, it reuses the tail cell for the previous index. In both cases it offsets the content's x
 * position by one width plus spacing. Subclasses supply GetCell and GetCellsCount, and may
 * override the sizes and spacing.
 */
using System.Collections.Generic;
using Zentenex.Helper.UI;
using UnityEngine;

namespace Assets.Scripts.UI.ScrollAdapter
{
    abstract class BaseAdapter<TC, TP> where TC : Cell where TP : BaseParameters
    {
        protected TP _parameters;

        private List<TC> _cells;
        /// <summary>
        /// Index of the first cell whose start lies beyond the viewport size; 0 means not found
        /// yet.
        /// </summary>
        private int _cellsInViewport;
        /// <summary>
        /// Last recorded visibility, keyed by data index rather than list position.
        /// </summary>
        private Dictionary<int, bool> _cellsVisibility;

        public abstract TC GetCell(TC cell, int index);

        public abstract int GetCellsCount();

        protected BaseAdapter(TP parameters)
        {
            _parameters = parameters;
            _cells = new List<TC>();
            _cellsVisibility = new Dictionary<int, bool>();
        }

        public virtual float GetHeight(int index)
        {
            return 44f;
        }

        public virtual float GetWidth(int index)
        {
            return 44f;
        }

        /// <summary>
        /// Horizontal takes precedence over vertical; with neither set, the fixed 44 is used.
        /// </summary>
        private float GetSize(int index)
        {
            if (_parameters.Scroll.IsHorizontal)
            {
                return GetWidth(index);
            }
            if (_parameters.Scroll.IsVertical)
            {
                return GetHeight(index);
            }
            return 44f;
        }

        public virtual float GetSpacing()
        {
            return 10f;
        }

        /// <summary>
        /// Example with a viewport size of 100, 44 sized cells, spacing 10 and enough data: cells
        /// start at 0, 54, 108, 162, 216 and 270. The cell at 108 is the first past 100, so
        /// _cellsInViewport becomes 2. The loop stops after index 5, when startIndex equals 2 + 3,
        /// and sets the content size to 324 - 10 = 314. That makes six cells, i.e. _cellsInViewport
        /// + 4.
        /// </summary>
        public void ReloadData()
        {
            float startCoordinate = 0;
            int startIndex = 0;
            float viewportSize = 0;

            // The viewport size is read from the content's own sizeDelta on the scroll axis.
            if (_parameters.Scroll.IsHorizontal)
            {
                viewportSize = _parameters.Content.sizeDelta.x;
            }
            else if (_parameters.Scroll.IsVertical)
            {
                viewportSize = _parameters.Content.sizeDelta.y;
            }

            _cellsInViewport = 0;

            while (true)
            {
                // When data runs out first, the content ends at the last cell's end, without a
                // trailing spacing.
                if (startIndex >= GetCellsCount())
                {
                    IncreaseContentSize(startCoordinate - GetSpacing());
                    return;
                }

                AddNewCell(startCoordinate, startIndex);

                if (startCoordinate > viewportSize && _cellsInViewport == 0)
                {
                    _cellsInViewport = startIndex;
                }

                startCoordinate += GetSize(startIndex) + GetSpacing();

                if (startCoordinate > viewportSize && startIndex == _cellsInViewport + 3 &&
                    (_cellsInViewport != 0 || 0f > viewportSize))
                {
                    IncreaseContentSize(startCoordinate - GetSpacing());
                    return;
                }

                startIndex++;
            }
        }

        private void AddNewCell(float startCoordinate, int index)
        {
            // A null cell marks a request for a new cell; recycling passes an existing cell
            // instead.
            var cell = GetCell(null, index);

            cell.ExpectedIndex = index;
            cell.Viewport = _parameters.Viewport;
            _cells.Add(cell);

            var cellRectTransform = cell.transform as RectTransform;
            // Only horizontal lists get an explicit top-left pivot and an x position here.
            if (cellRectTransform != null && _parameters.Scroll.IsHorizontal)
            {
                cellRectTransform.pivot = new Vector2(0f, 1f);
                cellRectTransform.localPosition = new Vector3(startCoordinate, 0f);
                cellRectTransform.localScale = new Vector3(1f, 1f);
                cellRectTransform.ForceUpdateRectTransforms();
            }

            // Seeds the baseline that CheckCellsForVisibility compares against.
            _cellsVisibility[index] = cell.IsVisible;
        }

        public void CheckCellsForVisibility()
        {
            // ReloadData creates _cellsInViewport + 4 cells, so at or below that count every item
            // already has a cell and nothing is recycled; the example above stops at 6.
            if (GetCellsCount() <= _cellsInViewport + 4)
            {
                return;
            }

            for (int i = 0; i < _cells.Count; i++)
            {
                bool isVisibleNow = _cells[i].IsVisible;

                // Only visibility transitions are handled.
                if (isVisibleNow == _cellsVisibility[_cells[i].ExpectedIndex])
                {
                    continue;
                }

                _cellsVisibility[_cells[i].ExpectedIndex] = isVisibleNow;

                if (isVisibleNow)
                {
                    // Cells showing the first or last data index are only recorded; they get no
                    // TurnOnLogic and trigger no recycling.
                    if (_cells[i].ExpectedIndex < GetCellsCount() - 1 && _cells[i].ExpectedIndex > 0)
                    {
                        _cells[i].TurnOnLogic();
                        
                        // While list position still equals data index inside the first
                        // _cellsInViewport + 2 positions, nothing has scrolled far enough to
                        // recycle.
                        if (_cells[i].ExpectedIndex == i && i <= _cellsInViewport + 1)
                        {
                            continue;
                        }
                        if (i > _cellsInViewport + 1)
                        {
                            // Recycling forward stops once the tail cell already shows the last
                            // data index.
                            if (_cells[_cells.Count - 1].ExpectedIndex + 1 < GetCellsCount())
                            {
                                _parameters.Scroll.StartWaitChildChange();
                                _parameters.Content.localPosition = new Vector3(_parameters.Content.localPosition.x + GetWidth(i) + GetSpacing(),
                                    _parameters.Content.localPosition.y, _parameters.Content.localPosition.z);

                                int toDeleteIndex = _cells[0].ExpectedIndex;
                                int toAddIndex = _cells[_cells.Count - 1].ExpectedIndex + 1;

                                var cell = GetCell(_cells[0], toAddIndex);
                                cell.ExpectedIndex = toAddIndex;
                                _cells.RemoveAt(0);
                                _cells.Add(cell);

                                _cellsVisibility.Remove(toDeleteIndex);
                                // The new index starts as not visible, so a later check sees it
                                // turn visible and handles it.
                                _cellsVisibility.Add(toAddIndex, false);

                                cell.transform.SetAsLastSibling();
                                // At most one cell is recycled per call, because the list was just
                                // reordered under the loop.
                                break;
                            }
                        }
                        // A visible cell in one of the first two list positions pulls the tail
                        // cell to the front for the previous data index.
                        if (i < 2)
                        {
                            _parameters.Scroll.StartWaitChildChange();
                            _parameters.Content.localPosition = new Vector3(_parameters.Content.localPosition.x - GetWidth(i) - GetSpacing(),
                                    _parameters.Content.localPosition.y, _parameters.Content.localPosition.z);

                            int toDeleteIndex = _cells[_cells.Count - 1].ExpectedIndex;
                            int toAddIndex = _cells[0].ExpectedIndex - 1;

                            var cell = GetCell(_cells[_cells.Count - 1], toAddIndex);
                            cell.ExpectedIndex = toAddIndex;
                            _cells.RemoveAt(_cells.Count - 1);
                            _cells.Insert(0, cell);

                            _cellsVisibility.Remove(toDeleteIndex);
                            _cellsVisibility.Add(toAddIndex, false);

                            cell.transform.SetAsFirstSibling();
                            break;
                        }
                    }
                }

                // Reached only for transitions to hidden.
                if (!isVisibleNow)
                {
                    _cells[i].TurnOffLogic();
                }
            }
        }

        /// <summary>
        /// Changes only the scroll-axis dimension and keeps the other one.
        /// </summary>
        private void IncreaseContentSize(float newSize)
        {
            if (_parameters.Scroll.IsHorizontal)
            {
                _parameters.Content.sizeDelta = new Vector2(newSize, _parameters.Content.sizeDelta.y);
            }
            else if (_parameters.Scroll.IsVertical)
            {
                _parameters.Content.sizeDelta = new Vector2(_parameters.Content.sizeDelta.x, newSize);
            }
        }
    }
}
