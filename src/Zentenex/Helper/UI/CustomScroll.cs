/*
 * Moves a Content RectTransform inside a ViewRect along one axis in response to pointer drags,
 * then lets it coast with inertia and spring back once it is past its limits. CalcLayout runs
 * deferred to end of frame on enable; it measures both rects and calls UpdateBounds, which turns
 * the view's world corners, the content size and ScrollContentPadding into a start and end
 * world-space limit stored in _padding. OnDrag shifts the content by the pointer's world-space
 * movement, and ModSpeedByLimit damps that movement once the content is past a limit. LateUpdate
 * estimates velocity during a drag and, after release, pulls the content back with SmoothDamp or
 * decays its velocity. m_Velocity and PrevPosition are shared by all of these steps, and
 * UpdatePrevData must close every LateUpdate so the next frame measures movement from the right
 * place.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zentenex.Helper.UI
{
    /// <summary>
    /// Needs at least one of IsVertical and IsHorizontal set; when both are set, every
    /// axis-dependent branch takes the vertical path.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class CustomScroll :
        UIBehaviour,
        IInitializePotentialDragHandler,
        IBeginDragHandler,
        IEndDragHandler,
        IDragHandler
    {
        /// <summary>
        /// The values double as direction signs, because ModSpeedByLimit multiplies the drag step
        /// by them. Up and Left are both -1 and Down and Right are both 1, so the same zone value
        /// serves either axis.
        /// </summary>
        protected enum InLimitedZone
        {
            None = 0,
            Up = -1,
            Down = 1,

            Left = -1,
            Right = 1,
        }

        #region Internal variables
        /// <summary>
        /// The visible window. Its world corners are read only in CalcLayout and anchor both scroll
        /// limits, so the limits follow it only as of the last CalcLayout call.
        /// </summary>
        public RectTransform ViewRect;

        public RectTransform Content;

        /// <summary>
        /// Optional; only ScrollTo reads it, shrinking the content bounds by its top and bottom
        /// padding.
        /// </summary>
        public LayoutGroup Layout;

        /// <summary>
        /// Found on Content, or added to it, the first time CalcLayout runs.
        /// </summary>
        public ContentSizeFitter ContentSizeFitter { get; private set; }

        [SerializeField]
        private bool _horizontal;
        [SerializeField]
        private bool _vertical = true;

        /// <summary>
        /// CalcLayout applies this to the fitter's vertical fit when scrolling vertically; the
        /// horizontal fit is left as it is.
        /// </summary>
        [SerializeField]
        private ContentSizeFitter.FitMode _fitMode = ContentSizeFitter.FitMode.MinSize;

        /// <summary>
        /// When set, every CalcLayout resets the content to normalized position 1, its start.
        /// </summary>
        [SerializeField]
        private bool _normilizeIfRecalc = true;
        /// <summary>
        /// x widens the gap at the start limit and y at the end limit, both in Content local units
        /// multiplied by its lossyScale on the scroll axis.
        /// </summary>
        public Vector2 _scrollContentPadding;

        /// <summary>
        /// Fraction of velocity kept after one second of inertia; with 0.135, each frame at 60 fps
        /// multiplies the velocity by about 0.967.
        /// </summary>
        public float DecelerationRate = 0.135f;

        /// <summary>
        /// Smooth time in seconds passed to SmoothDamp when pulling overscrolled content back.
        /// </summary>
        public float Elasticity = 0.3f;

        /// <summary>
        /// Per-second weight of the newest velocity sample while dragging; at 10 and 16 ms per
        /// frame, the new sample gets 16 percent.
        /// </summary>
        public float VelocityChangedCoof = 10f;

        /// <summary>
        /// Divisor of the view size that gives how far content may be dragged past a limit; at 3, a
        /// 600-unit view allows up to 200 units.
        /// </summary>
        public float ElasticityContentCoof = 3f;

        /// <summary>
        /// Overshoot in world units tolerated before the spring-back starts.
        /// </summary>
        public float OffsetElasticity = 2f;

        public bool IsElasticity = true;

        public bool IsInertia = true;

        /// <summary>
        /// World corners in GetWorldCorners order: bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        protected readonly Vector3[] m_BoundsViewRectArray = new Vector3[4];
        protected readonly Vector3[] m_BoundsContentArray = new Vector3[4];

        /// <summary>
        /// Scroll limits as world positions: index 0 is the start limit and index 1 the end limit
        /// on the scroll axis. Their other components hold Content's position at the last
        /// UpdateBounds.
        /// </summary>
        protected readonly Vector2[] _padding = new Vector2[2];

        /// <summary>
        /// Set at the end of CalcLayout and cleared in OnDisable; LateUpdate does nothing while it
        /// is false.
        /// </summary>
        protected bool isInit;
        /// <summary>
        /// Recomputed each LateUpdate: false while the content is smaller than the view, which also
        /// makes OnDrag return unless drags are ignored.
        /// </summary>
        protected bool isCanMove = true;

        public float HeightContent { get; private set; }
        public float ContentWidth { get; private set; }

        public float HeightViewRect { get; private set; }
        public float ViewRectWidth { get; private set; }

        /// <summary>
        /// With neither axis flag set this throws, and LateUpdate reads it every frame once the
        /// scroll is initialized.
        /// </summary>
        public float ViewRectSize
        {
            get
            {
                if (IsVertical)
                    return HeightViewRect;
                else if (IsHorizontal)
                    return ViewRectWidth;

                throw new ArgumentException("Scroll direction not indicated!");
            }
        }

        public float ContentSize
        {
            get
            {
                if (IsVertical)
                    return HeightContent;
                else if (IsHorizontal)
                    return ContentWidth;

                throw new ArgumentException("Scroll direction not indicated!");
            }
        }

        /// <summary>
        /// Setting it recomputes the layout at once, which also resets the position when
        /// _normilizeIfRecalc is on.
        /// </summary>
        public Vector2 ScrollContentPadding
        {
            get { return _scrollContentPadding; }
            set
            {
                _scrollContentPadding = value;
                CalcLayout();
            }
        }

        /// <summary>
        /// The same value UpdateBounds uses as the vertical overshoot cap.
        /// </summary>
        public float GetElasticityHeight
        {
            get { return HeightViewRect / ElasticityContentCoof; }
        }

        /// <summary>
        /// Write-only: 1 puts the content at its start limit and 0 at its end, and values outside
        /// that range are clamped.
        /// </summary>
        public float normalizePosition
        {
            set { SetNormalizedPosition(value); }
        }

        /// <summary>
        /// Only components 0 and 1 are used, as the overshoot caps for the start and end limits;
        /// they are refreshed only while IsElasticity is on.
        /// </summary>
        protected Vector4 _limitScroll;

        protected InLimitedZone m_inLimitedZone;

        /// <summary>
        /// Content world position at the end of the previous LateUpdate; drag velocity is measured
        /// from it.
        /// </summary>
        protected Vector3 PrevPosition;

        /// <summary>
        /// True for a frame in which LateUpdate pulled the content back toward a limit.
        /// </summary>
        protected bool isElasticChangeTransform;

        protected bool isDragging;

        /// <summary>
        /// World units per second. It is shared by drag velocity estimation, SmoothDamp during
        /// spring-back and inertia decay, so speed left over from a spring-back carries into
        /// inertia.
        /// </summary>
        protected Vector2 m_Velocity;

        /// <summary>
        /// Midpoint of the two limits; UpdatePrevData compares the content against it to tell which
        /// end the spring-back finished at.
        /// </summary>
        private Vector2 _center;

        private bool _isOldElasticValue;
        /// <summary>
        /// Seconds spent in the current spring-back, reset when it ends.
        /// </summary>
        private float _elasticTime;

        /// <summary>
        /// Content local position right after CalcLayout; LateUpdate returns to position 1 when
        /// content smaller than the view drifts from it.
        /// </summary>
        private Vector2 ZeroPosition;

        private bool _isDragIgnore;
        /// <summary>
        /// World point of the pointer on the ViewRect plane at the last drag event, so each OnDrag
        /// applies only the movement since the previous event.
        /// </summary>
        private Vector3 _StartDragCursorPos;

        public ScrollRect.ScrollRectEvent OnScrollElastic;
        public ScrollRect.ScrollRectEvent OnScrollChanged;
        public ScrollRect.ScrollRectEvent OnScrollStarted;

        public ScrollRect.ScrollRectEvent OnScrollInertiaChanged;

        /// <summary>
        /// Fired when a spring-back finishes: top when the content ends below the midpoint of the
        /// limits, bottom when it ends above it.
        /// </summary>
        public UnityEvent OnTopElasticEnd;
        public UnityEvent OnBottomElasticEnd;

        /// <summary>
        /// While set, LateUpdate is skipped entirely; see StartWaitChildChange.
        /// </summary>
        private bool StopUpdate;
        #endregion

        /// <summary>
        /// Only clears velocity, so inertia stops, but content past a limit is still pulled back on
        /// the next LateUpdate.
        /// </summary>
        public void StopMove()
        {
            m_Velocity = Vector2.zero;
        }

        #region MonoFunctions
        /// <summary>
        /// Layout is measured at end of frame so that sizes from this frame's layout rebuilds are
        /// in place before the corners are read.
        /// </summary>
        protected override void OnEnable()
        {
            isCanMove = true;
            StartCoroutine(CalcLayoutEndOfFrame());
        }

        /// <summary>
        /// Leaves the scroll idle until the deferred CalcLayout after re-enabling. Clearing
        /// StopUpdate keeps an unfinished child-change wait from leaving LateUpdate paused.
        /// </summary>
        protected override void OnDisable()
        {
            isInit = false;
            StopUpdate = false;
            m_Velocity = Vector2.zero;

            m_inLimitedZone = InLimitedZone.None;
        }

        private IEnumerator CalcLayoutEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            CalcLayout();
        }

        /// <summary>
        /// Public form of the deferred layout pass that OnEnable starts, for callers that changed
        /// the content and want the limits remeasured.
        /// </summary>
        public void WaitEndFrameAndCalcLayout()
        {
            isCanMove = true;
            StartCoroutine(CalcLayoutEndOfFrame());
        }

        /// <summary>
        /// Order matters here. ViewRect corners must be read before UpdateBounds, which builds the
        /// limits from them. ZeroPosition is taken after the optional reset so it records the
        /// resting start position. Returns without marking the scroll initialized when ViewRect is
        /// unassigned.
        /// </summary>
        public virtual void CalcLayout()
        {
            if (ViewRect == null)
                return;
            ViewRect.GetWorldCorners(m_BoundsViewRectArray);

            if (ContentSizeFitter == null)
            {
                ContentSizeFitter = Content.GetComponent<ContentSizeFitter>();
                if (ContentSizeFitter == null)
                    ContentSizeFitter = Content.gameObject.AddComponent(typeof(ContentSizeFitter)) as ContentSizeFitter;
            }

            if (IsVertical && ContentSizeFitter.verticalFit != _fitMode)
                ContentSizeFitter.verticalFit = _fitMode;

            // Height is top-left minus bottom-left y, and width is top-right minus bottom-left x,
            // both in world units.
            HeightViewRect = m_BoundsViewRectArray[1].y - m_BoundsViewRectArray[0].y;
            ViewRectWidth = m_BoundsViewRectArray[2].x - m_BoundsViewRectArray[0].x;

            UpdateBounds();

            PrevPosition = Content.position;

            if (_normilizeIfRecalc)
                normalizePosition = 1;

            ZeroPosition = Content.localPosition;

            isInit = true;
        }

        /// <summary>
        /// Changing either axis flag does not refresh the limits; CalcLayout or UpdateBounds must
        /// run afterwards.
        /// </summary>
        public bool IsVertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }

        public bool IsHorizontal
        {
            get { return _horizontal; }
            set { _horizontal = value; }
        }

        private void SetNormalizedPosition(float value)
        {
            value = Math.Max(0, Math.Min(value, 1));

            // Vertical scrolls use axis 1 (y); anything else uses axis 0 (x).
            SetNormalizedPosition(value, IsVertical ? 1 : 0);
            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// Call this around adding or removing children. LateUpdate pauses for two end-of-frame
        /// waits so the layout can rebuild, and then the limits are remeasured.
        /// </summary>
        public void StartWaitChildChange()
        {
            StopUpdate = true;
            StartCoroutine(WaitNextFrame());
        }

        private IEnumerator WaitNextFrame()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            StopUpdate = false;
            UpdateBounds();
        }

        /// <summary>
        /// Vertical only: the target's index among Content's children decides which end to test.
        /// With 10 children and the target at index 2 (0.2), a target whose top sits above the
        /// content's padded top snaps the list to its start. At index 8 (0.8), a target whose
        /// bottom is below the padded bottom snaps it to its end. Index 5 (0.5) passes both range
        /// tests, and the start case is checked first. Otherwise the content is placed at the
        /// target's local offset with y negated.
        /// </summary>
        public void ScrollTo(RectTransform target)
        {
            if (Content.childCount == 0)
                return;
            Vector3 localPos = Content.InverseTransformPoint(target.position);

            // Shared buffer so repeated calls do not allocate; it holds the content corners first
            // and then the target's.
            Vector3[] corners = _tmpCorners;
            Content.GetWorldCorners(corners);

            float topBound = corners[1].y;
            float bottomBound = corners[0].y;

            if (Layout != null)
            {
                topBound -= Layout.padding.top;
                bottomBound += Layout.padding.bottom;
            }

            int index = 0;
            foreach (Transform child in Content)
            {
                if (child == this)
                    continue;
                if (child == target)
                    break;
                index++;
            }

            target.GetWorldCorners(corners);
            // A target not found among the children leaves index equal to childCount, which gives
            // 1.
            float offsetPercent = (float)index / Content.childCount;
            if (offsetPercent <= 0.5f && corners[1].y > topBound)
            {
                normalizePosition = 1;
            }
            else if (offsetPercent >= 0.5f && corners[0].y < bottomBound)
            {
                normalizePosition = 0;
            }
            else
            {
                Content.localPosition = new Vector3(localPos.x, -localPos.y, localPos.z);
            }

            // Stops inertia so the content stays where it was placed.
            m_Velocity = Vector2.zero;
        }

        Vector3[] _tmpCorners = new Vector3[4];

        /// <summary>
        /// Runs after all Update calls, so this frame's drag moves are in place before velocity is
        /// estimated from them.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (StopUpdate)
                return;

            if (!isInit)
                return;

            // Content smaller than the view cannot scroll. It is returned to the start position if
            // it drifted, bounds and previous data are refreshed, and the frame ends there.
            if (ContentSize < ViewRectSize)
            {
                isCanMove = false;
                if ((IsVertical && !Mathf.Approximately(Content.localPosition.y, ZeroPosition.y)) ||
                    (IsHorizontal && !Mathf.Approximately(Content.localPosition.x, ZeroPosition.x)))
                {
                    normalizePosition = 1;
                }
            }
            else
                isCanMove = true;

            if (!isCanMove)
            {
                UpdateBounds();
                UpdatePrevData();

                return;
            }

            float deltaTime = Time.deltaTime;
            Vector3 position = Content.position;

            if (!isDragging)
            {
                isElasticChangeTransform = false;

                // Spring-back: zoneTop is negative when the content sits before the start limit,
                // and zoneBottom is positive past the end limit. Only an overshoot beyond
                // OffsetElasticity starts SmoothDamp toward the crossed limit, which also rewrites
                // m_Velocity.
                if (ContentSize > ViewRectSize && IsElasticity)
                {
                    float zoneTop = 0;
                    float zoneBottom = 0;
                    if (IsVertical)
                    {
                        zoneTop = position.y - _padding[0].y;
                        zoneBottom = position.y - _padding[1].y;
                    }
                    else if (IsHorizontal)
                    {
                        zoneTop = position.x - _padding[0].x;
                        zoneBottom = position.x - _padding[1].x;
                    }
                    if (zoneTop < -OffsetElasticity)
                    {
                        if (_isOldElasticValue &&
                            _elasticTime > 0.2f &&
                            Mathf.Abs(zoneTop) <= OffsetElasticity)
                        {
                            position = _padding[0];
                        }
                        else
                        {
                            position = Vector2.SmoothDamp(position, _padding[0], ref m_Velocity, Elasticity, Mathf.Infinity, deltaTime);
                            isElasticChangeTransform = true;
                            _elasticTime += deltaTime;
                        }
                    }
                    else if (zoneBottom > OffsetElasticity)
                    {
                        if (_isOldElasticValue &&
                            _elasticTime > 0.2f &&
                            Mathf.Abs(zoneBottom) <= OffsetElasticity)
                        {
                            position = _padding[1];
                        }
                        else
                        {
                            position = Vector2.SmoothDamp(position, _padding[1], ref m_Velocity, Elasticity, Mathf.Infinity, deltaTime);
                            isElasticChangeTransform = true;
                            _elasticTime += deltaTime;
                        }
                    }
                }

                Vector2 inertialVelocity = Vector2.zero;
                // Inertia runs only in frames without spring-back. Velocity decays by
                // DecelerationRate to the power deltaTime and is zeroed below 1 unit per second.
                if (!isElasticChangeTransform && IsInertia)
                {
                    if (IsVertical)
                    {
                        m_Velocity.y *= Mathf.Pow(DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity.y) < 1f)
                        {
                            m_Velocity.y = 0;
                            position.y = 0;
                        }
                        else
                        {
                            position.y += m_Velocity.y * deltaTime;
                            // The reported value is this frame's displacement, not the speed.
                            inertialVelocity = new Vector2(0, m_Velocity.y) * deltaTime;
                        }
                    }
                    else if (IsHorizontal)
                    {
                        m_Velocity.x *= Mathf.Pow(DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity.x) < 1f)
                        {
                            m_Velocity.x = 0;
                            position.x = 0;
                        }
                        else
                        {
                            position.x += m_Velocity.x * deltaTime;
                            inertialVelocity = new Vector2(m_Velocity.x, 0) * deltaTime;
                        }
                    }
                }

                float velocity = 0;
                if (IsVertical)
                    velocity = m_Velocity.y;
                else if (IsHorizontal)
                    velocity = m_Velocity.x;

                // The content is written only while the scroll-axis velocity is nonzero and the
                // position changed in x or y, so an idle scroll does not touch the transform each
                // frame.
                if (!Mathf.Approximately(velocity, 0) && !Vector3Approximately(position, PrevPosition))
                {
                    // Without elasticity the position is clamped between the two limits.
                    if (!IsElasticity)
                    {
                        if (IsVertical)
                        {
                            position.y = Math.Min(_padding[1].y, Math.Max(position.y, _padding[0].y));
                        }
                        else if (IsHorizontal)
                        {
                            position.x = Math.Min(_padding[1].x, Math.Max(position.x, _padding[0].x));
                        }
                    }
                    Content.position = new Vector3(position.x, position.y, Content.position.z);
                    UpdateBounds();
                }

                if (Math.Abs(inertialVelocity.x) > 0 || Math.Abs(inertialVelocity.y) > 0)
                    OnScrollInertiaChanged.Invoke(inertialVelocity);
            }

            // While dragging, velocity follows the frame's measured movement with a lerp weight of
            // deltaTime times VelocityChangedCoof; Vector3.Lerp clamps that weight to 1 for long
            // frames.
            if (isDragging && IsInertia && deltaTime > 0f)
            {
                Vector3 newVelocity = (Content.position - PrevPosition) / deltaTime;
                m_Velocity = Vector3.Lerp(m_Velocity, newVelocity, deltaTime * VelocityChangedCoof);
            }

            // Must come last so that PrevPosition reflects this frame's final content position.
            UpdatePrevData();
        }

        /// <summary>
        /// Only x and y are compared; z is ignored.
        /// </summary>
        private bool Vector3Approximately(Vector3 left, Vector3 right) =>
            (Mathf.Approximately(left.x, right.x) && Mathf.Approximately(left.y, right.y));

        /// <summary>
        /// Only the vertical sizes decide re-enabling movement here; LateUpdate recomputes
        /// isCanMove on its next run anyway.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            CalcLayout();

            if (HeightContent > HeightViewRect)
                isCanMove = true;
        }

        /// <summary>
        /// Detects the frame a spring-back ends, meaning it was elastic last frame but not this
        /// one. It then resets the timer and fires the top or bottom end event; content exactly at
        /// the midpoint fires neither.
        /// </summary>
        protected virtual void UpdatePrevData()
        {
            if (_isOldElasticValue && !isElasticChangeTransform)
            {
                _elasticTime = 0;
                if (IsVertical)
                {
                    if (Content.position.y < _center.y)
                    {
                        OnTopElasticEnd.Invoke();
                    }
                    else if (Content.position.y > _center.y)
                    {
                        OnBottomElasticEnd.Invoke();
                    }
                }
                else if (IsHorizontal)
                {
                    if (Content.position.x < _center.x)
                    {
                        OnTopElasticEnd.Invoke();
                    }
                    else if (Content.position.x > _center.x)
                    {
                        OnBottomElasticEnd.Invoke();
                    }
                }
            }

            _isOldElasticValue = isElasticChangeTransform;

            PrevPosition = Content.position;
        }

        /// <summary>
        /// Writes the flag to the Unity console.
        /// </summary>
        public void TestElasticEnd(bool value)
        {
            Debug.Log("Elastic end " + value);
        }

        /// <summary>
        /// Axis 1 inverts the value so that 1 maps to the start limit. Vertical example with view
        /// top 500, bottom 100, content height 1000 and no padding: normalized 1 gives 500, 0 gives
        /// 100 + 1000 = 1100, and 0.5 gives Lerp(500, 100, 0.5) + 500 = 800. The content moves only
        /// if it is more than 0.1 world units away.
        /// </summary>
        private void SetNormalizedPosition(float value, int axis)
        {
            if (axis == 1)
            {
                value = 1 - value;
            }

            UpdateBounds();

            float scale = 0;
            int start = 1;
            int end = 0;
            if (IsVertical)
                scale = Content.lossyScale.y;
            else if (IsHorizontal)
            {
                scale = Content.lossyScale.x;
                start = 2;
                end = 1;
            }

            var y0 = m_BoundsViewRectArray[start][axis] + ScrollContentPadding.x * scale;
            var y1 = m_BoundsViewRectArray[end][axis] - ScrollContentPadding.y * scale;
            var to = Mathf.Lerp(y0, y1, value) + ContentSize * value;

            Vector3 position = Content.position;
            if (Mathf.Abs(position[axis] - to) > .1f)
            {
                position[axis] = to;

                Content.position = position;
                m_Velocity = Vector2.zero;
                UpdateBounds();
            }
        }

        /// <summary>
        /// The content corners give its current world size. The start limit is the view's top (or
        /// right) edge plus start padding, and the end limit adds the content size to the view's
        /// bottom (or left) edge. These are the same positions SetNormalizedPosition uses for 1 and
        /// 0. View corners come from the last CalcLayout.
        /// </summary>
        public virtual void UpdateBounds()
        {
            Content.GetWorldCorners(m_BoundsContentArray);

            HeightContent = m_BoundsContentArray[1].y - m_BoundsContentArray[0].y;
            ContentWidth = m_BoundsContentArray[2].x - m_BoundsContentArray[0].x;

            _padding[1] = _padding[0] = Content.position;

            float scale = 0;
            if (IsVertical)
            {
                scale = Content.lossyScale.y;
                _padding[0].y = m_BoundsViewRectArray[1].y + ScrollContentPadding.x * scale;
                _padding[1].y = m_BoundsViewRectArray[0].y + ContentSize - ScrollContentPadding.y * scale;
                _center = new Vector2(0, (_padding[0].y + _padding[1].y) * 0.5f);
            }
            else if (IsHorizontal)
            {
                scale = Content.lossyScale.x;
                _padding[0].x = m_BoundsViewRectArray[2].x + ScrollContentPadding.x * scale;
                _padding[1].x = m_BoundsViewRectArray[1].x + ContentSize + ScrollContentPadding.y * scale;
                _center = new Vector2((_padding[0].x + _padding[1].x) * 0.5f, 0);
            }

            if (IsElasticity)
            {
                float tmpLimitSc = ViewRectSize / ElasticityContentCoof;
                _limitScroll[0] = _limitScroll[1] = tmpLimitSc;
            }
        }

        /// <summary>
        /// A left-button press halts inertia, so touching a moving list stops it.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (!isInit)
                return;

            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// Setting it ends any drag in progress, so LateUpdate resumes spring-back and inertia.
        /// While it is set, the drag handlers also run before initialization or when movement is
        /// blocked.
        /// </summary>
        public void SetDragIgnore(bool flag)
        {
            _isDragIgnore = flag;
            if (_isDragIgnore)
                isDragging = false;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!isInit && !_isDragIgnore)
                return;
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // The start point is projected onto the ViewRect plane so later drag steps are
            // measured in world units.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(ViewRect, eventData.position, eventData.pressEventCamera, out _StartDragCursorPos);

            OnScrollStarted.Invoke(eventData.position);
            #region Disable params for extra zone
            isDragging = true;
            #endregion
        }

        /// <summary>
        /// Clearing isDragging hands control back to LateUpdate for spring-back and inertia, using
        /// the velocity estimated during the drag.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (!isInit && !_isDragIgnore)
                return;

            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            m_inLimitedZone = InLimitedZone.None;
            #region Disable params for extra zone
            isDragging = false;
            #endregion
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!isInit || !isCanMove)
            {
                if (!_isDragIgnore)
                    return;
            }

            float delta = 0;
            if (IsVertical)
                delta = eventData.delta.y;
            else if (IsHorizontal)
                delta = eventData.delta.x;

            // Moves under 1 pixel on the scroll axis and buttons other than the left one are
            // ignored.
            if (eventData.button != PointerEventData.InputButton.Left || Mathf.Abs(delta) < 1)
                return;

            Vector3 position;
            if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(ViewRect, eventData.position, eventData.pressEventCamera, out position))
                return;

            // Only the step since the last event is applied, and the anchor moves to the new
            // point.
            Vector3 moveTo = (position - _StartDragCursorPos);
            _StartDragCursorPos = position;

            ModSpeedByLimit(ref moveTo);

            if (IsVertical)
            {
                if (!Mathf.Approximately(moveTo.y, 0))
                    Content.position += new Vector3(0, moveTo.y, 0);
            }
            else if (IsHorizontal)
            {
                if (!Mathf.Approximately(moveTo.x, 0))
                    Content.position += new Vector3(moveTo.x, 0, 0);
            }

            // Reports the distance back to whichever limit the content has crossed, as limit minus
            // position.
            if (OnScrollElastic != null)
            {
                Vector3 pos = Content.position;
                if (pos.y < _padding[0].y || pos.x < _padding[0].x)
                {
                    OnScrollElastic.Invoke(new Vector2(_padding[0].x - pos.x, _padding[0].y - pos.y));
                }
                else if (pos.y > _padding[1].y || pos.x > _padding[1].x)
                {
                    OnScrollElastic.Invoke(new Vector2(_padding[1].x - pos.x, _padding[1].y - pos.y));
                }
            }

            // Receives the raw screen-space pointer delta, not the movement actually applied.
            OnScrollChanged.Invoke(eventData.delta);
        }

        /// <summary>
        /// Checks the projected position against the start limit (i = 0, zone Up) and then the end
        /// limit (i = 1, zone Down), and handles only the first one crossed. A step going deeper
        /// into that zone is cancelled without elasticity. With elasticity it is scaled by 1 - t /
        /// limit, with t capped at the limit: an overshoot of 50 against a limit of 200 keeps 75
        /// percent of the step, and at 200 or more the step becomes zero. Steps back toward the
        /// range pass unchanged.
        /// </summary>
        protected virtual void ModSpeedByLimit(ref Vector3 moveTo)
        {
            Vector2 curPos = Content.position + moveTo;
            for (int i = 0; i < 2; i++)
            {
                float t = 0;
                if (IsVertical)
                {
                    t = (i == 0 ? _padding[i].y - curPos.y : curPos.y - _padding[i].y);
                }
                else if (IsHorizontal)
                {
                    t = (i == 0 ? _padding[i].x - curPos.x : curPos.x - _padding[i].x);
                }

                if (t <= 0)
                    continue;

                this.m_inLimitedZone = i == 0 ? InLimitedZone.Up : InLimitedZone.Down;
                if (IsVertical)
                {
                    if (moveTo.y * (int)this.m_inLimitedZone >= 0f)
                    {
                        if (!IsElasticity)
                        {
                            moveTo = Vector3.zero;
                        }
                        else
                        {
                            if (t > _limitScroll[i])
                                t = _limitScroll[i];
                            moveTo = moveTo * (1 - t / _limitScroll[i]);
                        }
                    }
                }
                else if (IsHorizontal)
                {
                    if (moveTo.x * (int)this.m_inLimitedZone >= 0f)
                    {
                        if (!IsElasticity)
                        {
                            moveTo = Vector3.zero;
                        }
                        else
                        {
                            if (t > _limitScroll[i])
                                t = _limitScroll[i];
                            moveTo = moveTo * (1 - t / _limitScroll[i]);
                        }
                    }
                }
                break;
            }
        }
        #endregion
    }
}
