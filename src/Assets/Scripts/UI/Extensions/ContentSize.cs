/*
 * Resizes this object's own RectTransform to fit its children, measuring one frame-end after a
 * trigger. Unity's dimension-change and children-changed messages, or the Resize context menu,
 * restart a single measuring coroutine. The coroutine rebuilds the cached child list when it has
 * gone stale. With no LayoutGroup it sums the child sizes. With a LayoutGroup it adds the padding
 * and then either the grid's bounding box or the stacked sizes plus spacing. CurrentDir picks
 * which axes are added up and then written to sizeDelta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSize : MonoBehaviour
    {
        /// <summary>
        /// A single WaitForEndOfFrame instance is reused by every coroutine run.
        /// </summary>
        private readonly YieldInstruction _waitEndFrame = new WaitForEndOfFrame();
        private readonly List<RectTransform> _childrens = new List<RectTransform>();
        private readonly Vector3[] _tmpCorrner = new Vector3[4];
        private RectTransform _rectTransform;
        private LayoutGroup _layoutGroup;
        private Type _typeLayout;
        /// <summary>
        /// Child count at the last rebuild; the coroutine compares it with the live count to notice
        /// added or removed children.
        /// </summary>
        private int _childCountAll;
        /// <summary>
        /// Until Awake has cached the components, the change messages do nothing.
        /// </summary>
        private bool isInit;

        public Dir CurrentDir;

        private void Awake()
        {
            _layoutGroup = GetComponent<LayoutGroup>();
            _rectTransform = (RectTransform)transform;
            _typeLayout = _layoutGroup != null ? _layoutGroup.GetType() : null;
            CreateChilds();
            isInit = true;
        }

        /// <summary>
        /// Keeps only children that are RectTransforms, in sibling order, and records the full
        /// child count including any others.
        /// </summary>
        private void CreateChilds()
        {
            _childrens.Clear();
            _childCountAll = _rectTransform.childCount;
            for (int i = 0; i < _rectTransform.childCount; i++)
            {
                var child = _rectTransform.GetChild(i) as RectTransform;
                if (child != null)
                {
                    _childrens.Add(child);
                }
            }
        }

        /// <summary>
        /// Unity's overloaded null check makes a destroyed child compare equal to null, so this is
        /// false once any cached child is gone.
        /// </summary>
        private bool ValidateChild()
        {
            return _childrens.All((child) => child != null);
        }

        public void OnRectTransformDimensionsChange()
        {
            if (!isInit || _childrens == null)
            {
                return;
            }

            Resize();
        }

        public void OnTransformChildrenChanged()
        {
            if (!isInit || _childrens == null)
            {
                return;
            }
            Resize();
        }

        private System.Collections.IEnumerator ResizeCorutine()
        {
            // Measurement happens at end of frame, after the layout pass has set this frame's
            // child sizes and positions.
            yield return _waitEndFrame;

            if (!ValidateChild() || _rectTransform.childCount != _childCountAll)
            {
                CreateChilds();
            }

            Vector2 size = Vector2.zero;

            // Without a layout group the child sizes are simply summed on each selected axis, with
            // no spacing or padding.
            if (_layoutGroup == null)
            {
                foreach (var element in _childrens)
                {
                    AddToSize(ref size, GetSize(element));
                }
            }
            else
            {
                // padding.horizontal is left plus right and padding.vertical is top plus bottom,
                // so the padding is counted even with no children.
                AddToSize(ref size, new Vector2(_layoutGroup.padding.horizontal, _layoutGroup.padding.vertical));
                if (_childrens.Count == 0)
                {
                    AppleSize(size);
                    yield break;
                }
                
                // A single child needs no spacing and no grid bounds, only its own size.
                if (_childrens.Count == 1)
                {
                    AddToSize(ref size, GetSize(_childrens[0]));
                }
                else if (_typeLayout == typeof(GridLayoutGroup))
                {
                    // Measures the box that holds both the first and the last child, whichever
                    // way the grid fills. World units are divided by lossyScale to get local
                    // units: a 200-unit span at scale 2 gives 100.
                    RectTransform fistRectTransform = GetFistRectTransform(0);
                    // Searches backwards from the last child, skipping any that are not
                    // RectTransforms.
                    RectTransform lastRectTransform = GetLastRectTransform(_rectTransform.childCount - 1);
                    
                    fistRectTransform.GetWorldCorners(_tmpCorrner);
                    var p1 = new Vector2(_tmpCorrner.Select(pos => pos.x).Min(), _tmpCorrner.Select(pos => pos.y).Min());
                    var firstMax = new Vector2(_tmpCorrner.Select(pos => pos.x).Max(), _tmpCorrner.Select(pos => pos.y).Max());
                    
                    lastRectTransform.GetWorldCorners(_tmpCorrner);
                    var p2 = new Vector2(_tmpCorrner.Select(pos => pos.x).Max(), _tmpCorrner.Select(pos => pos.y).Max());
                    p1 = Vector2.Min(p1, new Vector2(_tmpCorrner.Select(pos => pos.x).Min(), _tmpCorrner.Select(pos => pos.y).Min()));
                    p2 = Vector2.Max(p2, firstMax);

                    var dif = p2 - p1;
                    
                    // A zero scale on an axis gives 0 on that axis instead of dividing by zero.
                    if (Mathf.Approximately(_rectTransform.lossyScale.x, 0))
                    {
                        dif.x = 0;
                    }
                    else
                    {
                        dif.x /= _rectTransform.lossyScale.x;
                    }
                        
                    if (Mathf.Approximately(_rectTransform.lossyScale.y, 0))
                    {
                        dif.y = 0;
                    }
                    else
                    {
                        dif.y /= _rectTransform.lossyScale.y;
                    }

                    AddToSize(ref size, dif);
                }
                else
                {
                    // Any layout type other than grid and vertical is stacked along x. Example
                    // with vertical: children 100x40 and 80x60, spacing 10, padding 20 horizontal
                    // and 10 vertical give tmpSize (100, 100) and a final size with Both of (120,
                    // 120).
                    Vector2 tmpSize = Vector2.zero;
                    var isVertical = _typeLayout == typeof(VerticalLayoutGroup);
                    foreach (var childRectTransform in _childrens)
                    {
                        var childSize = GetSize(childRectTransform);
                        if (isVertical)
                        {
                            if (childSize.x > tmpSize.x)
                            {
                                tmpSize.x = childSize.x;
                            }

                            tmpSize.y += childSize.y;
                        }
                        else
                        {
                            if (childSize.y > tmpSize.y)
                            {
                                tmpSize.y = childSize.y;
                            }

                            tmpSize.x += childSize.x;
                        }
                    }

                    AddToSize(ref size, tmpSize);
                    
                    // Spacing is added count minus one times, only on the stacking axis.
                    AddToSize(ref size, new Vector2(!isVertical ? ((HorizontalOrVerticalLayoutGroup)_layoutGroup).spacing * (_childrens.Count - 1) : 0, isVertical ? ((HorizontalOrVerticalLayoutGroup)_layoutGroup).spacing * (_childrens.Count - 1) : 0));
                }
            }

            AppleSize(size);
        }

        [ContextMenu("Resize")]
        public void Resize()
        {
            // Cancels any pending measurement, so several triggers in one frame lead to a single
            // resize.
            StopAllCoroutines();
            StartCoroutine(ResizeCorutine());
        }

        /// <summary>
        /// Only the axis chosen by CurrentDir is overwritten; Both writes the whole sizeDelta.
        /// </summary>
        private void AppleSize(Vector2 size)
        {
            switch (CurrentDir)
            {
                case Dir.Horizontal:
                    _rectTransform.sizeDelta =
                        new Vector2(size.x, _rectTransform.sizeDelta.y);
                    break;
                case Dir.Vertical:
                    _rectTransform.sizeDelta =
                        new Vector2(_rectTransform.sizeDelta.x, size.y);
                    break;
                default:
                    _rectTransform.sizeDelta = size;
                    break;
            }
        }

        /// <summary>
        /// Uses the child's LayoutElement preferred size, or sizeDelta when there is none, it
        /// ignores layout, or an axis has no preferred size.
        /// </summary>
        private Vector2 GetSize(RectTransform element)
        {
            var layoutElement = element.GetComponent<LayoutElement>();

            if (layoutElement == null || layoutElement.ignoreLayout)
            {
                return element.sizeDelta;
            }

            // An unset preferred size (-1) falls back to sizeDelta on that axis.
            return new Vector2(layoutElement.preferredWidth >= 0 ? layoutElement.preferredWidth : element.sizeDelta.x, layoutElement.preferredHeight >= 0 ? layoutElement.preferredHeight : element.sizeDelta.y);
        }

        /// <summary>
        /// Recursively steps forward until it reaches a child that is a RectTransform.
        /// </summary>
        private RectTransform GetFistRectTransform(int position)
        {
            var rectTransform = _rectTransform.GetChild(position) as RectTransform;
            if (rectTransform == null)
            {
                rectTransform = GetFistRectTransform(position + 1);
            }

            return rectTransform;
        }

        private RectTransform GetLastRectTransform(int position)
        {
            var rectTransform = _rectTransform.GetChild(position) as RectTransform;
            if (rectTransform == null)
            {
                rectTransform = GetLastRectTransform(position - 1);
            }

            return rectTransform;
        }

        /// <summary>
        /// Because only the CurrentDir axes are accumulated, the unused axis stays 0, and AppleSize
        /// never writes it.
        /// </summary>
        public void AddToSize(ref Vector2 size, Vector2 to)
        {
            AddToSize(ref size, to, CurrentDir);
        }

        public void AddToSize(ref Vector2 size, Vector2 to, Dir dir)
        {
            switch (dir)
            {
                case Dir.Horizontal:
                    size.x += to.x;
                    break;
                case Dir.Vertical:
                    size.y += to.y;
                    break;
                default:
                    size.x += to.x;
                    size.y += to.y;
                    break;
            }
        }

        /// <summary>
        /// Both is handled by the default branches, so it affects both axes.
        /// </summary>
        public enum Dir
        {
            Horizontal,
            Vertical,
            Both
        }
    }
}
