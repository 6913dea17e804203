/*
 * Runs a scroll view that keeps only a moving window of bound item views and recycles them through
 * a pool as the content slides along one axis. An adapter supplies the item count, the element
 * types, the sizes and the binding. Reload measures the content, sizes the content rect and lays
 * out the first item and its neighbours. Each frame, Update shifts holders between three linked
 * lists: a left off-screen buffer, the visible run and a right buffer. It binds new edge items and
 * releases far ones. LateUpdate then applies inertia, elastic bounds or snapping to item centres.
 * Drag events from the UI event system set the drag state and move the content, and they can also
 * be passed to the parent object's handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zentenex.Helper;
using Zentenex.Modules.PoolManger.Containers;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using TransformHelper = Zentenex.Helper.TransformHelper;

// ReSharper disable ArrangeAccessorOwnerBody
// ReSharper disable ForCanBeConvertedToForeach

namespace Zentenex.Modules.InfiniteScroll
{
	public class InfiniteScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IInitializePotentialDragHandler
	{
		/// <summary>
		/// Dead zone, multiplied by the view's lossy scale, inside which the content counts as
		/// within its bounds. A position less than 6 scaled units past a bound gives
		/// CalculateOffset a zero offset, and ElasticCalculate stops its pull there.
		/// </summary>
		private const int InfelicityOffset = 6;
		[SerializeField] private DirectionVariants _direction;
		[SerializeField] private MoveProcessingVariants _moveType;
		[SerializeField] private BoundariesProcessingVariants _boundariesProcessing;
		[SerializeField] private HorizontalOrVerticalLayoutGroup _layoutGroup;
		[SerializeField] private RectTransform _content;
		/// <summary>
		/// Chooses the pool container that Awake builds. ContentPool also makes ClearAndDestroy
		/// destroy leftover children of the content.
		/// </summary>
		[SerializeField] private TypePool _typePool;
		[SerializeField] private RectTransform _poolContnet;
		/// <summary>
		/// When set, CalculateContent makes the content at least one unit larger than the view, and
		/// Reload keeps the content position even for a single item.
		/// </summary>
		[SerializeField] private bool _allwaysCanMove;
		[SerializeField] private bool _canMove = true;
		/// <summary>
		/// Fraction of velocity kept per second of unscaled time. Velocity is multiplied by
		/// rate^deltaTime, so at 0.135 a speed of 1000 falls to about 135 after one second.
		/// </summary>
		[SerializeField] private float _decelerationRate = 0.135f;
		[SerializeField] private float _elasticityForce = 0.1f;
		[SerializeField][Range(0.1f, 1f)] private float _elasticityDragFroce = 1f;
		[SerializeField] private float _elasticSize = 10f;
		/// <summary>
		/// Speed limit, in unscaled units per second, below which CentringCalculate stops coasting
		/// and starts a snap to an item centre.
		/// </summary>
		[SerializeField] private float _centringFactor = 1000f;
		[SerializeField] private float _centringForce = 0.1f;
		/// <summary>
		/// Buffer depth for each side. TryChangeNew draws into a side list while it holds fewer
		/// than this and releases from the opposite side once it holds more. BeginDraw fills the
		/// right list up to twice this.
		/// </summary>
		[SerializeField] private int _itemDifference = 3;

		/// <summary>
		/// When true, drags this scroll accepts are also sent up to the parent's handlers. Rejected
		/// begin, drag and end events are forwarded whatever this is set to.
		/// </summary>
		public bool IsExecuteEventHandlerHierarchyUp = true;

		/// <summary>
		/// Holders taken from the lists during a reload, keyed by element type, so that DrawFist
		/// and DrawNext can rebind them before Reload returns the rest to _poolElements.
		/// </summary>
		private readonly Dictionary<object, Stack<ViewHolder>> _redrawPool = new Dictionary<object, Stack<ViewHolder>>();

		protected IScrollAdapter Adapter;
		/// <summary>
		/// Content position limits on MoveAxis in world units. x is the view's left or top corner
		/// and y is the far end. Horizontally y is x minus the overflow; vertically it is x plus
		/// the overflow and never less than x plus the scaled bottom padding.
		/// </summary>
		protected Vector2 PositionMinMax;
		/// <summary>
		/// World-space rect. Its position is the view's starting corner. Its size on MoveAxis is
		/// the items, spacing and leading padding; on the other axis it is the view's size.
		/// </summary>
		protected Rect ContentSize;

		protected RectTransform ViewRectTransform;
		protected Vector2 Velocity;
		protected bool ElasticWork;
		protected float PrevPosition;
		/// <summary>
		/// Signed distance from the content back into range, refreshed by ElasticDetect every
		/// LateUpdate. It is zero inside the dead zone.
		/// </summary>
		protected Vector2 CacheOffset;
		/// <summary>
		/// Snap targets for MoveProcessingVariants.Centring, filled by CalculateCentrerPositions.
		/// </summary>
		protected float[] PositionsElementsCenter;

		private Zentenex.Modules.PoolManger.IPool<object, ViewHolder> _poolElements;

		/// <summary>
		/// One released holder kept out of the pool together with its type key. GetFreeHolder hands
		/// it back when the requested type matches. It goes to the pool when it is replaced or
		/// cleared.
		/// </summary>
		private KeyValuePair<object, ViewHolder>? _freeElement;

		/// <summary>
		/// In _left, First is the holder nearest the visible run and Last is the outermost. _right
		/// is ordered the same way toward its own end. _itemsHandlers stays in adapter order,
		/// because holders join it at the matching end.
		/// </summary>
		private LinkedList<ViewHolder> _left;
		private LinkedList<ViewHolder> _itemsHandlers;
		private LinkedList<ViewHolder> _right;

		/// <summary>
		/// Adapter indices of the outermost holders on each side, inclusive. BeginDraw resets them
		/// to 0 and -1 before counting up.
		/// </summary>
		[SerializeField] private int _positionLeft;
		[SerializeField] private int _positionRight;

		/// <summary>
		/// Cursor in view-local space and content world position at drag start. NormalMove measures
		/// the drag against both.
		/// </summary>
		private Vector2 _pointerStartLocalCursor;
		private Vector2 _contentStartPosition;

		/// <summary>
		/// Turns the component and every listed holder on or off. Disabling also hides the pooled
		/// holders of all the adapter's element types.
		/// </summary>
		internal void SetActive(bool value)
		{
			enabled = value;
			foreach (var holder in _left) holder.SetActive(value);
			foreach (var holder in _right) holder.SetActive(value);
			foreach (var holder in _itemsHandlers) holder.SetActive(value);

			if (value)
				return;
			
			DisableViewHoldersInPool();
		}

		private void DisableViewHoldersInPool()
		{
			if (Adapter == null)
				return;

			foreach (var element in Adapter.GetAllElementTypes())
			{
				var container = _poolElements.GetContainer(element);
				
				foreach (var holder in container)
					holder.SetActive(false);
			}
		}

		/// <summary>
		/// Set at the end of Awake. Until then SetAdapter only stores the adapter, and Awake
		/// replays SetAdapter once the pool and lists exist.
		/// </summary>
		[NonSerialized] private bool _isAwakeComplete;

		public DirectionVariants DirectionScroll => _direction;
		public MoveProcessingVariants MoveType => _moveType;
		public BoundariesProcessingVariants BoundariesProcessing => _boundariesProcessing;
		public DirOffset CurrnetOffset { get; protected set; }
		public int MoveAxis => DirectionScroll == DirectionVariants.Horizontal ? 0 : 1;
		public States CurrentState { get; private set; }
		public HorizontalOrVerticalLayoutGroup LayoutGroup => _layoutGroup;

		public InfiniteScrollChangeValue OnVisibleContentSizeChange;

		public bool CanMove
		{
			get => _canMove;
			set => _canMove = value;
		}

		public int LeftPosition => _positionLeft;
		public int RightPosition => _positionRight;

		public float CentringForce => _centringForce;

		protected bool AllwaysCanMove
		{
			get => _allwaysCanMove;
			set => _allwaysCanMove = value;
		}

		public ViewContent Content { get; private set; }
		public float ContentHeight => ContentSize.height;
		public bool IsAwakeComplete => _isAwakeComplete;

		/// <summary>
		/// Maps the content position between PositionMinMax.x and .y onto 0..1. Returns 0 when the
		/// range is empty. In horizontal mode the range is reversed (y &lt; x), so the size is
		/// negative and the mapping still holds.
		/// </summary>
		public float Normalize
		{
			get
			{
				var size = PositionMinMax.y - PositionMinMax.x;
				if (Mathf.Approximately(size, 0))
					return 0f;

				return (_content.position[MoveAxis] - PositionMinMax.x) / size;
			}
			set
			{
				var position = _content.position;
				// Mathf.Lerp clamps value to 0..1, so out-of-range inputs land on a bound.
				position[MoveAxis] = Mathf.Lerp(PositionMinMax.x, PositionMinMax.y, value);
				_content.position = position;
				// Forces the rect to update now, so corner and visibility checks later in the same
				// frame see the new position.
				_content.ForceUpdateRectTransforms();
			}
		}

		public InfiniteScrollChangeValue OnNormolizePositionChange;

		public bool LockInput { get; set; }

		private GameObject _parantGo;
		private PointerEventData _lastEventData;

		/// <summary>
		/// Yields _left from nearest to outermost, then the visible run, then _right, so the order
		/// is not adapter order.
		/// </summary>
		public IEnumerable GetAllHolders()
		{
			return _left.Concat(_itemsHandlers)
				.Concat( _right);
		}

		/// <summary>
		/// Maps a side to the edge passed to VisibleObject.GetVisible. true gives Left or Top, and
		/// false gives Right or Bottom. Center is returned only for a direction outside both cases.
		/// </summary>
		private TransformHelper.Direction GetVisibleDir(bool right)
		{
			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal: return right ? TransformHelper.Direction.Left : TransformHelper.Direction.Right;
				case DirectionVariants.Vertical: return right ? TransformHelper.Direction.Top : TransformHelper.Direction.Bottom;
			}

			return TransformHelper.Direction.Center;
		}

		/// <summary>
		/// A different adapter set after Awake first parks the current holders in _redrawPool and
		/// hides the pooled ones. Then the adapter prepares the pool, and a clearing reload
		/// rebuilds everything.
		/// </summary>
		public void SetAdapter(IScrollAdapter adapter)
		{
			if (_isAwakeComplete && Adapter != adapter)
			{
				MoveAllToPool();
				DisableViewHoldersInPool();
			}

			Adapter = adapter;
			if (!_isAwakeComplete)
				return;
			
			if (_poolElements != null)
				TryInitPoolWithAdapter(adapter);

			Reload(true);
		}

		private void TryInitPoolWithAdapter(IScrollAdapter adapter)
		{
			adapter.TryInitPool(_poolElements);
		}

		[ContextMenu("Reload")]
		public void Reload() => Reload(false);

		public void ResetVelocity() => Velocity = Vector3.zero;

		/// <summary>
		/// The next node is saved before Remove, because LinkedList.Remove detaches the node and
		/// its Next becomes null.
		/// </summary>
		private void RemovingViewHolders(ref LinkedList<ViewHolder> list)
		{
			var item = list.First;
			while (item != null)
			{
				var holder = item.Value;
				var next = item.Next;
				list.Remove(item);
				_poolElements.Put(holder.CurrentType, holder);
				item = next;
			}
		}

		private void TryMoveToFirstPool(LinkedList<ViewHolder> collections)
		{
			for (var item = collections.First; item != null; item = item.Next)
			{
				var viewholder = item.Value;
				TryMoveToFirstPool(viewholder);
			}
		}

		private void TryMoveToFirstPool(ViewHolder vh)
		{
			// A stack is created the first time a type is seen, so later pushes of that type share
			// it.
			if (!_redrawPool.TryGetValue(vh.CurrentType, out var stack))
			{
				stack = new Stack<ViewHolder>();
				_redrawPool[vh.CurrentType] = stack;
			}

			stack.Push(vh);
		}

		/// <summary>
		/// Holders stay where they are and keep their bindings. BeginDraw can pop them for
		/// rebinding, and Reload pools whatever it does not reuse.
		/// </summary>
		private void MoveAllToPool()
		{
			TryMoveToFirstPool(_itemsHandlers);
			TryMoveToFirstPool(_right);
			TryMoveToFirstPool(_left);

			if (_freeElement != null)
				TryMoveToFirstPool(_freeElement.Value.Value);
				
			_freeElement = null;

			_left.Clear();
			_right.Clear();
			_itemsHandlers.Clear();
		}

		/// <summary>
		/// Releases holders, remeasures, sets sizeDelta to the world size divided by lossy scale,
		/// draws, pools the unused parked holders, places the content and reports the visible
		/// fraction. Example: a content of 500 world units at a lossy scale of 0.5 gives a
		/// sizeDelta of 1000.
		/// </summary>
		public void Reload(bool clear, bool normalize = true, float normalizeValue = 0f)
		{
			if (Adapter == null) return;
			var startPosition = _content.position;
			if (clear)
				ClearAndDestroy();
			else
				MoveAllToPool();

			CalculateContent();

			var sizeDelta = Content.RectTransform.sizeDelta;
			var moveAxis = MoveAxis;
			sizeDelta[moveAxis] = ContentSize.size[moveAxis] / Content.RectTransform.lossyScale[moveAxis];
			Content.RectTransform.sizeDelta = sizeDelta;

			if (Adapter.ItemCount > 0)
				BeginDraw();

			// This must follow BeginDraw, or the parked holders would reach the pool before
			// DrawFist and DrawNext could rebind them.
			foreach (var currentTypeToHolder in _redrawPool.Values)
			{
				while (currentTypeToHolder.Count>0)
				{
					var viewHolder = currentTypeToHolder.Pop();
					_poolElements.Put(viewHolder.CurrentType, viewHolder);
				}
			}

			// An explicit value wins. Otherwise the content goes to 0 when there is nothing to
			// scroll, unless AllwaysCanMove is set; in every other case it keeps the position it
			// had before the reload.
			if (normalize)
				Normalize = normalizeValue;
			else if (Adapter.ItemCount == 0 || !AllwaysCanMove && (Adapter.ItemCount <= 1 || !CanMove))
				Normalize = 0f;
			else
				_content.position = startPosition;

			var axis = MoveAxis;
			var viewSizeDirection = ViewRectTransform.lossyScale[axis] * ViewRectTransform.rect.size[axis];
			// Fraction of the content the view shows, capped at 1. A 400-unit view over 1000 units
			// of content reports 0.4.
			OnVisibleContentSizeChange.Invoke(Mathf.Min(Mathf.Abs(viewSizeDirection / ContentSize.size[axis]), 1f));
		}

		/// <summary>
		/// Pools every listed holder and the free holder under their own type keys and empties the
		/// lists. Unlike MoveAllToPool, nothing from the lists is kept for rebinding.
		/// </summary>
		private void ClearAndDestroy()
		{
			foreach (var holder in _left)
				 _poolElements.Put(holder.CurrentType, holder);
			foreach (var holder in _right)
				_poolElements.Put(holder.CurrentType, holder);
			foreach (var holder in _itemsHandlers)
				_poolElements.Put(holder.CurrentType, holder);
			if (_freeElement != null)
				_poolElements.Put(_freeElement.Value.Key, _freeElement.Value.Value);
			
			_left.Clear();
			_right.Clear();
			_itemsHandlers.Clear();

			// In ContentPool mode, every child left under the content object is destroyed, not
			// only the holders, except holders parked in _redrawPool for reuse by BeginDraw.
			if (_typePool == TypePool.ContentPool)
			{
				var content = Content.RectTransform;
				// Object.Destroy is deferred until after the current frame's updates, so
				// childCount and the child indices stay stable while this loop runs.
				for (var i = 0; i < content.childCount; i++)
				{
					var child = content.GetChild(i);
					if (child != null && !IsParkedForRedraw(child))
						Destroy(child.gameObject);
				}
			}

			_freeElement = null;
		}

		private bool IsParkedForRedraw(Transform child)
		{
			var holder = child.GetComponent<ViewHolder>();
			// Searches every parked stack, so the cost grows with the number of parked holders.
			return holder != null && _redrawPool.Values.Any(stack => stack.Contains(holder));
		}

		/// <summary>
		/// Builds the pool with one default container picked by _typePool. The default branch
		/// covers ContentPool and ties the container to _poolContnet and the content rect. The
		/// lists must exist before SetAdapter replays, because the reload walks them.
		/// </summary>
		protected override void Awake()
		{
			ViewRectTransform = (RectTransform)transform;
			if(transform == null)
				IsExecuteEventHandlerHierarchyUp = false;
			else if(transform.parent != null)
				_parantGo = transform.parent.gameObject;
			
			Content = new ViewContent(_content);

			_poolElements = new Zentenex.Modules.PoolManger.UnityComponentsPool<object, ViewHolder>();

			IPoolContainer<ViewHolder> container;
			switch (_typePool)
			{
				case TypePool.GameObjectActivePool:
					container = new UnityComponentContainer<ViewHolder>();
					break;
				case TypePool.UIVisiblePool:
					container = new UIVisibleUnityComponentContainer<ViewHolder>();
					break;
				default:
					container = new ContentUnityComponentContainer<ViewHolder>(_poolContnet, false)
						.SetTakeContent(Content.RectTransform);
					break;
			}
			
			_poolElements.SetDefaultContainer(container);

			_left = new LinkedList<ViewHolder>();
			_itemsHandlers = new LinkedList<ViewHolder>();
			_right = new LinkedList<ViewHolder>();
			_isAwakeComplete = true;

			if (Adapter != null)
				SetAdapter(Adapter);
		}

		protected override void Start()
		{
			base.Start();
			// Fills the parent reference when Awake did not set it, so that events can be
			// forwarded upward.
			if (_parantGo == null)
				if (transform != null)
					_parantGo = transform.parent.gameObject;
		}

		protected override void OnTransformParentChanged()
		{
			base.OnTransformParentChanged();
			// Reload(false) normalizes to 0, so reparenting also returns the content to its start.
			Reload(false);
		}

		protected void ResetStates()
		{
			ElasticWork = false;
		}

		/// <summary>
		/// Called only from BeginDraw, which runs only when ItemCount &gt; 0, so count - 1 is never
		/// negative. Each entry lies one item size plus spacing further in the negative direction.
		/// With items of 100, spacing 10, no padding, scale 1 and PositionMinMax.x = 0, the entries
		/// are 10, -100 and -210.
		/// </summary>
		protected virtual void CalculateCentrerPositions(out float[] positionsCenter)
		{
			var count = Adapter.ItemCount;
			var firstChild = Adapter.GetViewHolderInfo(0);
			var moveAxis = MoveAxis;
			var scale = transform.lossyScale[moveAxis];

			positionsCenter = new float[count - 1];

			var viewportPadding = DirectionScroll == DirectionVariants.Horizontal ? LayoutGroup.padding.left : LayoutGroup.padding.top;
			var currentElementPosition = PositionMinMax.x -
			                             viewportPadding * scale +
			                             (firstChild.IsVariableSize
				                             ? firstChild.GetSize(Adapter.GetValue(0), ViewRectTransform, moveAxis)
				                             : firstChild.rectTransform.rect.size[moveAxis]) * scale + LayoutGroup.spacing * scale;

			for (var i = 0; i < count - 1; i++)
			{
				var holderInfo = Adapter.GetViewHolderInfo(i + 1);
				currentElementPosition -= scale * (holderInfo.IsVariableSize
					                       ? holderInfo.GetSize(Adapter.GetValue(i + 1), ViewRectTransform, moveAxis)
					                       : holderInfo.rectTransform.rect.size[moveAxis]);
				
				positionsCenter[i] = currentElementPosition;

				currentElementPosition -= LayoutGroup.spacing * scale;
			}
		}

		/// <summary>
		/// Sums leading padding, every item's size and spacing between items, all in world units.
		/// Vertical example: 3 items of 100, spacing 10, top padding 20 and scale 1 give 20 + 300 +
		/// 20 = 340. With a 200 view and a bottom padding of 20, PositionMinMax.y becomes y + 160.
		/// </summary>
		public void CalculateContent()
		{
			CurrnetOffset = DirOffset.None;
			var axis = MoveAxis;
			var scale = transform.lossyScale[axis];
			var startPosition = Vector2.zero;

			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal:
					startPosition = TransformHelper.GetCorner(ViewRectTransform, TransformHelper.Direction.Left);
					break;
				case DirectionVariants.Vertical:
					startPosition = TransformHelper.GetCorner(ViewRectTransform, TransformHelper.Direction.Top);
					break;
			}

			ContentSize = new Rect(startPosition, new Vector2(0, 0));
			var size = ContentSize.size;

			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal:
					size.y = ViewRectTransform.rect.height * scale;
					size.x = LayoutGroup.padding.left * scale;
					break;
				case DirectionVariants.Vertical:
					size.x = ViewRectTransform.rect.width * scale;
					size.y = LayoutGroup.padding.top * scale;
					break;
				default:
					// For a direction outside both cases, ContentSize stays zero-sized and
					// PositionMinMax keeps its old value.
					return;
			}

			for (var i = 0; i < Adapter.ItemCount; ++i)
			{
				var holder = Adapter.GetViewHolderInfo(i);
				var element = Adapter.GetValue(i);
				
				var objSize = scale * (holder.IsVariableSize
					              ? holder.GetSize(element, ViewRectTransform, axis)
					              : holder.rectTransform.rect.size[axis]);

				size[axis] += objSize;
			}

			size[axis] += LayoutGroup.spacing * Math.Max(0, (Adapter.ItemCount - 1)) * scale;

			if (AllwaysCanMove)
			{
				var minSize = ViewRectTransform.rect.size[axis] * ViewRectTransform.lossyScale[axis];
				// The content becomes 1 unit larger than the view, so BeginDraw's size check sets
				// CanMove.
				if (size[axis] <= minSize)
					size[axis] = minSize +1;
			}
			
			ContentSize.size = size;

			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal:
					var x = startPosition[axis];
					PositionMinMax = new Vector2(x, x - ContentSize.width - LayoutGroup.padding.right * scale + ViewRectTransform.rect.size[axis] * scale);
					break;
				case DirectionVariants.Vertical:
					var y = startPosition[axis];
					var max = y + ContentSize.height + LayoutGroup.padding.bottom * scale - (ViewRectTransform.rect.size[axis] * scale);
					PositionMinMax = new Vector2(y, Mathf.Max(max, y + LayoutGroup.padding.bottom * scale));
					break;
			}
		}

		/// <summary>
		/// Places the content at ContentSize's corner and draws item 0. It then draws forward until
		/// the right buffer holds 2 × _itemDifference or the items run out. Each new holder goes to
		/// the visible run if its far edge is visible, and to _right otherwise. With 3 items,
		/// _positionRight goes 0, 1, 2, 3 and ends at 2, the last index drawn.
		/// </summary>
		private void BeginDraw()
		{
			_positionLeft = 0;
			_positionRight = -1;

			TransformHelper.ChangePosition(Content.RectTransform, ContentSize.position, DirectionScroll == DirectionVariants.Horizontal ? TransformHelper.Direction.Left : TransformHelper.Direction.Top);

			var first = DrawFist();

			_itemsHandlers.AddLast(first);

			var difference = _itemDifference * 2;

			_positionRight++;

			while (_right.Count != difference && _positionRight < Adapter.ItemCount)
			{
				var newHandler = DrawNext(true);
				var isActive = newHandler.VisibleObject.GetVisible(DirectionScroll == DirectionVariants.Horizontal ? TransformHelper.Direction.Right : TransformHelper.Direction.Bottom);
				var listOwner = isActive ? _itemsHandlers : _right;

				listOwner.AddLast(newHandler);
				this._positionRight++;
			}

			_positionRight--;

			if (MoveType == MoveProcessingVariants.Centring)
				CalculateCentrerPositions(out PositionsElementsCenter);

			var moveAxis = MoveAxis;
			// This overwrites the serialized CanMove value: content at least as large as the view
			// can move.
			CanMove = ContentSize.size[moveAxis] >= ViewRectTransform.rect.size[moveAxis] * ViewRectTransform.lossyScale[moveAxis];
		}

		/// <summary>
		/// Extending forward anchors on the neighbour's far corner (Right or Bottom). Extending
		/// backward anchors on its near corner (Left or Top).
		/// </summary>
		private static Vector2 GetPositionBy(ViewHolder vh, bool right, DirectionVariants dir)
		{
			if (right)
				return TransformHelper.GetCorner(vh.rectTransform, dir == DirectionVariants.Horizontal ? TransformHelper.Direction.Right : TransformHelper.Direction.Bottom);
			else
				return TransformHelper.GetCorner(vh.rectTransform, dir == DirectionVariants.Horizontal ? TransformHelper.Direction.Left : TransformHelper.Direction.Top);
		}

		/// <summary>
		/// Moves _positionRight from -1 to 0 and prefers a parked holder of the same element type
		/// over asking the adapter. Its near edge is placed past the leading padding.
		/// </summary>
		private ViewHolder DrawFist()
		{
			_positionRight++;
			var startPosition = ContentSize.position;
			var scale = Content.RectTransform.lossyScale[MoveAxis];
			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal:
					startPosition.x += _layoutGroup.padding.left * scale;
					break;
				case DirectionVariants.Vertical:
					startPosition.y -= _layoutGroup.padding.top * scale;
					break;
			}

			ViewHolder holder = null;
			var elementType = Adapter.ElementType(_positionRight);
			if (_redrawPool.TryGetValue(elementType, out var stack) && stack.Count > 0)
			{
				holder = stack.Pop();
			}

			if (holder == null)
				holder = Adapter.GetOrCreateViewHolder(_positionRight);
			Adapter.OnBindViewHolder(holder, _positionRight);
			holder.name = _positionRight.ToString();
			TransformHelper.ChangePosition(holder.rectTransform, startPosition, DirectionScroll == DirectionVariants.Horizontal ? TransformHelper.Direction.Left : TransformHelper.Direction.Top);

			return holder;
		}

		/// <summary>
		/// The caller must already have moved _positionRight or _positionLeft to the new index. The
		/// new holder's near edge (Left or Top going forward, Right or Bottom going back) is placed
		/// one spacing beyond the outermost holder on that side.
		/// </summary>
		private ViewHolder DrawNext(bool right)
		{
			var viewHolder = right ? GetRightHandler() : GetLeftHandler();
			var position = GetPositionBy(viewHolder, right, DirectionScroll);
			var adapterPosition = right ? _positionRight : _positionLeft;

			ViewHolder newViewHolder = null;
			var elementType = Adapter.ElementType(adapterPosition);
			if (_redrawPool.TryGetValue(elementType, out var stack) && stack.Count > 0)
			{
				newViewHolder = stack.Pop();
			}
			
			if (newViewHolder == null)
				newViewHolder = Adapter.GetOrCreateViewHolder(adapterPosition);
			ContentPositionAddSpace(ref position, right);

			TransformHelper.Direction enumDirection;
			if (right)
				enumDirection = DirectionScroll == DirectionVariants.Horizontal ? TransformHelper.Direction.Left : TransformHelper.Direction.Top;
			else
				enumDirection = DirectionScroll == DirectionVariants.Horizontal ? TransformHelper.Direction.Right : TransformHelper.Direction.Bottom;

			Adapter.OnBindViewHolder(newViewHolder, adapterPosition);
			newViewHolder.name = adapterPosition.ToString();
			TransformHelper.ChangePosition(newViewHolder.rectTransform, position, enumDirection);

			return newViewHolder;
		}

		/// <summary>
		/// Forward adds spacing on x but subtracts it on y, because vertical lists grow downward in
		/// world space. The spacing is scaled by this object's lossy scale.
		/// </summary>
		private void ContentPositionAddSpace(ref Vector2 position, bool right)
		{
			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal:
					if (right)
						position.x += LayoutGroup.spacing * transform.lossyScale.x;
					else
						position.x -= LayoutGroup.spacing * transform.lossyScale.x;
					break;
				case DirectionVariants.Vertical:
					if (right)
						position.y -= LayoutGroup.spacing * transform.lossyScale.y;
					else
						position.y += LayoutGroup.spacing * transform.lossyScale.y;
					break;
			}
		}

		/// <summary>
		/// Returns the outermost left holder, or the first visible one when the buffer is empty.
		/// </summary>
		protected ViewHolder GetLeftHandler()
		{
			if (_left.Count > 0)
				return _left.Count == 1 ? _left.First.Value : _left.Last.Value;

			return _itemsHandlers.Count == 0 ? null : _itemsHandlers.First.Value;
		}

		protected ViewHolder GetRightHandler()
		{
			if (_right.Count > 0)
				return _right.Last.Value;

			return _itemsHandlers.Count == 0 ? null : _itemsHandlers.Last.Value;
		}

		protected virtual void Update()
		{
			UpdateItems();
		}

		protected virtual void LateUpdate()
		{
			// No adapter, or content that cannot move, leaves the position untouched.
			if (Adapter == null || !CanMove) return;
			switch (BoundariesProcessing)
			{
				case BoundariesProcessingVariants.Normal:
					break;
				case BoundariesProcessingVariants.Elastic:
					ElasticDetect();
					break;
			}

			// Velocity moves the content only while it is idle or springing back; while dragging,
			// NormalMove places it.
			if (CurrentState == States.None || CurrentState == States.Elastic)
				ApplyVelocity();

			// While dragging, this samples the drag speed that inertia or centring will use after
			// release.
			if(CurrentState != States.Elastic)
				switch (MoveType)
				{
					case MoveProcessingVariants.Inertia:
						InertiaPostCalculate();
						break;
					case MoveProcessingVariants.Centring:
						CentringPostCalculate();
						break;
				}

			// PrevPosition and the position event change only when the content actually moved.
			if (!Mathf.Approximately(_content.position[MoveAxis], PrevPosition))
				UpdatePrevFrameData();
		}
		
		protected virtual void CentringPostCalculate()
		{
			if (CurrentState != States.Drag)
				return;

			var deltaTime = Time.unscaledDeltaTime;

			var moveAxis = MoveAxis;
			var currentVelocity = new Vector3(Velocity.x, Velocity.y);
			// Instantaneous speed is blended with t = deltaTime × 10, so at 60 fps each frame
			// moves about 17% of the way.
			currentVelocity[moveAxis] = (Content.RectTransform.position[moveAxis] - PrevPosition) / deltaTime;
			Velocity = Vector3.Lerp(Velocity, currentVelocity, deltaTime * 10.0f);
		}

		private int HolderItemsCount()
		{
			var count = 0;
			if (_itemsHandlers != null)
				count += _itemsHandlers.Count;

			if (_right != null)
				count += _right.Count;

			if (_left != null)
				count += _left.Count;

			return count;
		}

		private void UpdateItems()
		{
			// With one holder or none there is nothing to recycle.
			if (HolderItemsCount() <= 1)
				return;

			// Each call changes at most one holder per list, so the loop repeats until a fast jump
			// has settled.
			while (TryChangeNew(true)) { }

			while (TryChangeNew(false)) { }
		}

		/// <summary>
		/// One step for a direction. It promotes a buffered holder that became visible, demotes the
		/// trailing visible holder once it leaves view, releases the outermost holder behind into
		/// _freeElement, and draws one ahead. It returns whether anything changed.
		/// </summary>
		private bool TryChangeNew(bool right)
		{
			var endCat = right ? _left : _right;
			var listCat = right ? _right : _left;
			var isChange = false;

			TryMoveRightToMainItems(listCat, right);

			var itHandlers = right ? _itemsHandlers.First : _itemsHandlers.Last;
			if (itHandlers != null)
			{
				var viewHolder = itHandlers.Value;
				var isVisibleCenter = viewHolder.VisibleObject.GetVisible(GetVisibleDir(right));
				if (!isVisibleCenter)
				{
					endCat.AddFirst(viewHolder);

					if (right)
						_itemsHandlers.RemoveFirst();
					else
						_itemsHandlers.RemoveLast();

					isChange = true;
				}
			}

			var it = endCat.Last;

			if (it != null)
			{
				// Releasing behind requires more items ahead, so near the end of the list the
				// trailing buffer keeps its holders.
				if (endCat.Count > _itemDifference && CanGetNext(right))
				{
					var viewHolder = it.Value;
					endCat.RemoveLast();

					// Only one free holder is kept, so the previous one goes to the pool first.
					if(_freeElement != null)
						_poolElements.Put(_freeElement.Value.Key, _freeElement.Value.Value);

					_freeElement = new KeyValuePair<object, ViewHolder>(viewHolder.CurrentType, viewHolder);
					// Dropping the outermost holder behind moves that side's index one step
					// inward.
					if (right)
						_positionLeft++;
					else
						_positionRight--;

					isChange = true;
				}
			}

			if (listCat.Count < _itemDifference && CanGetNext(right))
			{
				if (right)
					_positionRight++;
				else
					_positionLeft--;

				var newViewHolder = DrawNext(right);
				listCat.AddLast(newViewHolder);

				isChange = true;

				// A newly drawn holder that is alone in its buffer may already be visible, so it
				// is offered for promotion at once.
				if (listCat.Count == 1)
					TryMoveRightToMainItems(listCat, right);
			}

			return isChange;
		}

		private bool CanGetNext(bool right)
		{
			if (right)
				return _positionRight < Adapter.ItemCount - 1;
			else
				return _positionLeft > 0;
		}

		/// <summary>
		/// Forward buffers join the end of the visible run and backward buffers join its start,
		/// which keeps _itemsHandlers in adapter order.
		/// </summary>
		private void TryMoveRightToMainItems(LinkedList<ViewHolder> endCat, bool right)
		{
			var first = endCat.First;
			if (first != null)
			{
				var viewHolder = first.Value;
				var isVisibleCenter = viewHolder.VisibleObject.GetVisible(GetVisibleDir(!right));
				if (isVisibleCenter)
				{
					endCat.RemoveFirst();

					if (right)
						_itemsHandlers.AddLast(viewHolder);
					else
						_itemsHandlers.AddFirst(viewHolder);
				}
			}
		}
		
		protected virtual void ElasticCalculate(ref Vector2 position, float deltaTime)
		{
			var axis = MoveAxis;
			// Inside the dead zone the spring stops instead of creeping onto the exact bound.
			if (Mathf.Abs(CacheOffset[axis]) < InfelicityOffset * ViewRectTransform.lossyScale[axis])
			{
				Velocity[axis] = 0;
				return;
			}
			
			var velocity = Velocity[axis];
			var finalPositionElastic = _elasticityForce;

			var absOffset = Mathf.Abs(CacheOffset[axis]);
			if (absOffset < 1f)
				finalPositionElastic /= 10f;

			// SmoothDamp eases toward the bound, with _elasticityForce as the smooth time.
			position[axis] = Mathf.SmoothDamp(position[axis], position[axis] + CacheOffset[axis], ref velocity, finalPositionElastic, Mathf.Infinity, deltaTime);
			
			Velocity[axis] = absOffset < 1f ? 0 : velocity; //Защита от дрожаний в районе границ.
		}

		/// <summary>
		/// Returns the signed distance back into range on MoveAxis. Horizontal example with x = 0,
		/// y = -600, scale 1 and position -650: since -650 &lt; -606 the result is 50 and the
		/// offset is Right. setOffset decides whether CurrnetOffset is updated.
		/// </summary>
		private Vector2 CalculateOffset(Vector2 position, bool setOffset)
		{
			var moveAxis = MoveAxis;
			var posaxis = position[moveAxis];
			switch (DirectionScroll)
			{
				// A direction outside both cases is treated as horizontal.
				default: 
				case DirectionVariants.Horizontal:
					if (posaxis < PositionMinMax.y - InfelicityOffset * ViewRectTransform.lossyScale[moveAxis])
					{
						posaxis = PositionMinMax.y - posaxis;
						if (setOffset)
							CurrnetOffset = DirOffset.Right;
					}
					else if (posaxis > PositionMinMax.x + InfelicityOffset * ViewRectTransform.lossyScale[moveAxis])
					{
						posaxis = PositionMinMax.x - posaxis;
						if (setOffset)
							CurrnetOffset = DirOffset.Left;
					}
					else
					{
						if (setOffset)
							CurrnetOffset = DirOffset.None;
						
						posaxis = 0;
					}

					break;
				case DirectionVariants.Vertical:
					if (posaxis > PositionMinMax.y + InfelicityOffset * ViewRectTransform.lossyScale[moveAxis])
					{
						posaxis = PositionMinMax.y - posaxis;
						if (setOffset)
							CurrnetOffset = DirOffset.Left;
					}
					else if (posaxis < PositionMinMax.x - InfelicityOffset * ViewRectTransform.lossyScale[moveAxis])
					{
						posaxis = PositionMinMax.x - posaxis;
						if (setOffset)
							CurrnetOffset = DirOffset.Right;
					}
					else
					{
						if (setOffset)
							CurrnetOffset = DirOffset.None;
						
						posaxis = 0;
					}

					break;
			}


			var result = Vector2.zero;
			result[moveAxis] = posaxis;
			return result;
		}

		protected virtual void NormalMove(PointerEventData eventData)
		{
			if (CurrentState != States.Drag)
				return;

			var moveAxis = MoveAxis;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRectTransform, eventData.position, eventData.pressEventCamera, out var localCursor)) return;
			var startPosition = localCursor - _pointerStartLocalCursor;

			// The cursor delta is local to the view, so it is multiplied by lossy scale to match
			// the content's world position.
			var position = _contentStartPosition + startPosition * ViewRectTransform.lossyScale[moveAxis];

			switch (BoundariesProcessing)
			{
				case BoundariesProcessingVariants.Normal:
					Claped(ref position);
					break;
				case BoundariesProcessingVariants.Elastic:
					var offset = CalculateOffset(position, false);
					// First brings the position to the bound, then adds the damped overshoot.
					// Dragging 30 past a start bound of 0 with _elasticSize 10 and a factor of 1
					// gives offset -30 and RubberDelta 7.5, so the content shows at 7.5.
					position[moveAxis] = position[moveAxis] + offset[moveAxis] + RubberDelta(offset[moveAxis], _elasticSize);
					
					break;
			}

			SetContentPosition(position);
		}

		/// <summary>
		/// Rubber-band damping: the displayed overshoot grows more slowly than the drag and
		/// approaches viewSize. With an overshoot of 10, a drag factor of 1 and a viewSize of 10,
		/// delta = (1 - 1/2) * 10 = 5. The sign is flipped so that, added at the boundary, delta
		/// points out of the range.
		/// </summary>
		private float RubberDelta(float overStretching, float viewSize)
		{
			var delta = (1 - 1 / (Mathf.Abs(overStretching) * _elasticityDragFroce / viewSize + 1)) * viewSize;
			if (overStretching > 0f)
				delta *= -1f;
			
			return delta;
		}

		/// <summary>
		/// Integrates the current mode's motion. The content moves only while velocity is nonzero,
		/// and under normal bounds the clamp stops it at a bound.
		/// </summary>
		protected virtual void ApplyVelocity()
		{
			var moveAxis = MoveAxis;
			var deltaTime = Time.unscaledDeltaTime;

			var position = (Vector2)Content.RectTransform.position;
			if (CurrentState == States.Elastic)
				ElasticCalculate(ref position, deltaTime);
			else if (MoveType == MoveProcessingVariants.Inertia)
			{
				if (!LockInput)
					InertiaCalculate(ref position, deltaTime);
			}
			else if (MoveType == MoveProcessingVariants.Centring)
			{
				if (!LockInput)
					CentringCalculate(ref position, deltaTime);
			}
			else
			{
				Velocity[moveAxis] = 0;
			}

			if (!Mathf.Approximately(Velocity[moveAxis], 0))
			{
				if (BoundariesProcessing == BoundariesProcessingVariants.Normal)
					Claped(ref position);

				SetContentPosition(position);
			}
		}

		/// <summary>
		/// While dragging, CurrnetOffset is not updated and stays None from OnBeginDrag, so the
		/// Elastic state begins only after release. Returning within range clears the velocity and
		/// sets the state to None.
		/// </summary>
		protected virtual void ElasticDetect()
		{
			var position = _content.position;
			CacheOffset = CalculateOffset(position, CurrentState == States.None || CurrentState == States.Elastic);
			
			if(CurrnetOffset != DirOffset.None)
				CurrentState = States.Elastic;
			else if(CurrentState == States.Elastic)
			{
				ResetVelocity();
				CurrentState = States.None;
			}
		}

		protected virtual void InertiaCalculate(ref Vector2 position, float deltaTime)
		{
			var moveAxis = MoveAxis;
			Velocity[moveAxis] *= Mathf.Pow(_decelerationRate, deltaTime);
			// Speeds under 1 unit per second are zeroed, so the decay ends instead of approaching
			// zero forever.
			if (Mathf.Abs(Velocity[moveAxis]) < 1f) Velocity[moveAxis] = 0;

			position[moveAxis] += Velocity[moveAxis] * deltaTime;
		}

		/// <summary>
		/// Fast motion coasts with decay. Once the speed falls under _centringFactor, a snap
		/// begins. Because the snap zeroes Velocity, later frames do not start another while the
		/// speed stays zero.
		/// </summary>
		protected virtual void CentringCalculate(ref Vector2 position, float deltaTime)
		{
			var axis = MoveAxis;

			Velocity[axis] *= Mathf.Pow(_decelerationRate, deltaTime);
			if (Mathf.Abs(Velocity[axis]) < 1f)
			{
				Velocity[axis] = 0;
			}

			var absDif = Mathf.Abs(Velocity[axis]) / transform.lossyScale[axis];

			if (absDif < _centringFactor && absDif > 0.1f)
			{
				BeginCalculateCentring(Velocity[axis] > 0f);
			}
			else
			{
				position[axis] += Velocity[axis] * deltaTime;
			}
		}

		/// <summary>
		/// Finds the nearest snap target. When the content is moving away from it and is more than
		/// 60 unscaled units from it, the neighbouring entry in that direction is chosen instead.
		/// The speed saved before Velocity is zeroed seeds the snap.
		/// </summary>
		protected virtual void BeginCalculateCentring(bool velocityDir)
		{
			var axis = MoveAxis;

			var dirIsLeft = false;
			var set = true;
			var velocity = Velocity[axis];
			Velocity[axis] = 0f;

			int index1 = 0;
			float tagretDistance = float.MaxValue;
			var index = 0;

			foreach (var vallue in PositionsElementsCenter)
			{
				var distance = Mathf.Abs(_content.position[axis] - vallue);
				if (distance < tagretDistance)
				{
					dirIsLeft = _content.position[axis] - vallue < 0;
					set = dirIsLeft != velocityDir;
					index1 = index;

					tagretDistance = distance;
				}

				index++;
			}

			if (set)
			{
				var endOfScroll = tagretDistance / this.transform.lossyScale[axis];
				if (endOfScroll > 60)
				{
					if (dirIsLeft && index1 < PositionsElementsCenter.Length - 1)
						index1 += 1;
					else if (!dirIsLeft && index1 > 1)
						index1 -= 1;
				}
			}
			
			// PositionsElementsCenter holds ItemCount - 1 entries, so the step-forward branch
			// stops at its last entry.
			StartCoroutine(MoveCentring(PositionsElementsCenter[index1], velocity));
		}

		/// <summary>
		/// Each frame it eases the content toward the target, with _centringForce as the smooth
		/// time. It stops once the content is within 2 scaled units of the target or a drag begins.
		/// The check uses the position before the frame's step.
		/// </summary>
		private IEnumerator MoveCentring(float target, float startSpeed)
		{
			var time = 0f;
			var speed = startSpeed;
			var isComlete = false;

			var moveAxis = MoveAxis;

			while (!isComlete && CurrentState != States.Drag)
			{
				yield return null;

				var current = _content.position;
				current[moveAxis] = Mathf.SmoothDamp(_content.position[moveAxis], target, ref speed, _centringForce, Mathf.Infinity, Time.unscaledDeltaTime);


				if (Mathf.Abs(_content.position[moveAxis] - target) < 2 * this.transform.lossyScale[MoveAxis])
					isComlete = true;

				_content.position = current;
			}
		}

		protected virtual void InertiaPostCalculate()
		{
			if (CurrentState != States.Drag)
				return;

			var deltaTime = Time.unscaledDeltaTime;

			var moveAxis = MoveAxis;
			var currentVelocity = new Vector3(Velocity.x, Velocity.y);
			currentVelocity[moveAxis] = (Content.RectTransform.position[moveAxis] - PrevPosition) / deltaTime;
			Velocity = Vector3.Lerp(Velocity, currentVelocity, deltaTime * 10.0f);
		}

		/// <summary>
		/// Shifts the content by an unscaled amount. It moves the drag start and PrevPosition by
		/// the same amount, so a running drag and the velocity sampling see no jump. Example:
		/// content at 100, PrevPosition at 95, a shift of 50 and scale 1 give 150 and 145.
		/// </summary>
		public void MovePositionContent(float position)
		{
			var moveAxis = MoveAxis;
			var current = Content.RectTransform.position;

			position *= this.transform.lossyScale[moveAxis];

			_contentStartPosition[moveAxis] += position;
			position = current[moveAxis] + position;

			var prevDif = current[moveAxis] - PrevPosition;

			current[moveAxis] = position;

			PrevPosition = position - prevDif;
			Content.RectTransform.position = current;
		}

		protected virtual void UpdatePrevFrameData()
		{
			PrevPosition = Content.RectTransform.position[MoveAxis];
			OnNormolizePositionChange.Invoke(Normalize);
		}

		/// <summary>
		/// On a hit the position is set to the bound and all velocity is cleared. Horizontally y is
		/// the low bound; vertically it is the high bound.
		/// </summary>
		private void Claped(ref Vector2 position)
		{
			var moveAxis = MoveAxis;
			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal:
					if (position[moveAxis] <= PositionMinMax.y)
					{
						position[moveAxis] = PositionMinMax.y;
						Velocity = Vector2.zero;
					}
					else if (position[moveAxis] >= PositionMinMax.x)
					{
						position[moveAxis] = PositionMinMax.x;
						Velocity = Vector2.zero;
					}

					break;
				case DirectionVariants.Vertical:
					if (position[moveAxis] >= PositionMinMax.y)
					{
						position[moveAxis] = PositionMinMax.y;
						Velocity = Vector2.zero;
					}
					else if (position[moveAxis] <= PositionMinMax.x)
					{
						position[moveAxis] = PositionMinMax.x;
						Velocity = Vector2.zero;
					}

					break;
			}
		}

		/// <summary>
		/// Reuses the free holder when its key equals element under object.Equals. Otherwise the
		/// free holder is pooled and a holder is taken from the pool for element.
		/// </summary>
		public ViewHolder GetFreeHolder(object element)
		{
			if (_freeElement != null)
			{
				var viewHolder = _freeElement.Value.Value;
				if (Equals(_freeElement.Value.Key, element))
				{
					_freeElement = null;
					return viewHolder;
				}

				_poolElements.Put(_freeElement.Value.Key, viewHolder);
				_freeElement = null;
			}


			return _poolElements.Take(element);
		}

		/// <summary>
		/// Searches left, visible, then right, and returns the first holder whose Position matches,
		/// or null when none does.
		/// </summary>
		public ViewHolder TryGetViewHolderByPosition(int position)
		{
            return TryGetViewHolderByPosition(position, _left) ??
                   TryGetViewHolderByPosition(position, _itemsHandlers) ??
                   TryGetViewHolderByPosition(position, _right);
		}

        private static ViewHolder TryGetViewHolderByPosition(int position, LinkedList<ViewHolder> holders)
        {
            if(holders.Count == 0)
                return null;
            
            for (var current = holders.First; current != null; current = current.Next)
            {
                if (current.Value.Position == position)
                    return current.Value;
            }
            
            return null;
        }

		public void OnDrag(PointerEventData eventData)
		{
			if (LockInput) return;
			_lastEventData = eventData;

			// Drags this scroll rejects (not the left button, inactive or unable to move) go only
			// to the parent.
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !CanMove)
			{
				ExecuteEvents.ExecuteHierarchy<IDragHandler>(_parantGo, eventData, OnDragHandlerUp);
			}
			else
			{
				if(IsExecuteEventHandlerHierarchyUp)
					ExecuteEvents.ExecuteHierarchy<IDragHandler>(_parantGo, eventData, OnDragHandlerUp);
				
				NormalMove(eventData);
			}
		}

		/// <summary>
		/// ExecuteEvents hands the callback a BaseEventData, so the stored PointerEventData from
		/// the calling handler is passed on instead.
		/// </summary>
		private void OnDragHandlerUp(IDragHandler handler, BaseEventData eventData)
		{
			handler.OnDrag(_lastEventData);
		}

		/// <summary>
		/// Copies only the MoveAxis coordinate and skips the update when that coordinate is
		/// unchanged.
		/// </summary>
		private void SetContentPosition(Vector2 position)
		{
			var moveAxis = MoveAxis;
			var content = Content.RectTransform;
			var containsPosition = content.position;
			var offsetPosition = position[moveAxis];

			if (Mathf.Approximately(containsPosition[moveAxis], offsetPosition))
				return;
			
			containsPosition[moveAxis] = offsetPosition;
			content.position = containsPosition;
			content.ForceUpdateRectTransforms();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (LockInput) return;
			_lastEventData = eventData;

			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !CanMove)
			{
				ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(_parantGo, eventData, OnBeingDrugHandlerUp);
			}
			else
			{
				if(IsExecuteEventHandlerHierarchyUp)
					ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(_parantGo, eventData, OnBeingDrugHandlerUp);
				
				_pointerStartLocalCursor = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRectTransform, eventData.position, eventData.pressEventCamera, out _pointerStartLocalCursor);
				_contentStartPosition = Content.RectTransform.position;

				CurrentState = States.Drag;
				// Clearing the offset keeps ElasticDetect from switching to Elastic mid-drag.
				CurrnetOffset = DirOffset.None;
			}
		}

		private void OnBeingDrugHandlerUp(IBeginDragHandler handler, BaseEventData eventData)
		{
			handler.OnBeginDrag(_lastEventData);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (LockInput) return;
			_lastEventData = eventData;

			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !CanMove)
			{
				ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(_parantGo, eventData, OnEndDrugHundlerUp);
			}
			else
			{
				if(IsExecuteEventHandlerHierarchyUp)
					ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(_parantGo, eventData, OnEndDrugHundlerUp);

				// Returning to None lets LateUpdate coast or spring back from the sampled
				// velocity.
				CurrentState = States.None;

				if (MoveType == MoveProcessingVariants.Centring)
					OnEndDrug_CalculateCentring();
			}
		}

		private void OnEndDrugHundlerUp(IEndDragHandler handler, BaseEventData eventData)
		{
			handler.OnEndDrag(_lastEventData);
		}

		protected virtual void OnEndDrug_CalculateCentring()
		{
			// Snaps at once only when the release is nearly still. Faster releases snap later
			// through CentringCalculate.
			if (Mathf.Abs(Velocity[MoveAxis]) / transform.lossyScale[MoveAxis] <= 0.1f)
				BeginCalculateCentring(true);
		}

		/// <summary>
		/// A press stops any coasting. Unlike the other handlers, rejected presses are not
		/// forwarded.
		/// </summary>
		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (LockInput) return;
			_lastEventData = eventData;
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !CanMove)
				return;

			if(IsExecuteEventHandlerHierarchyUp)
				ExecuteEvents.ExecuteHierarchy<IInitializePotentialDragHandler>(_parantGo, eventData, OnInitiazizePotentialDrugHandleUp);
			
			if (!IsActive())
				return;

			Velocity = Vector2.zero;
		}

		private void OnInitiazizePotentialDrugHandleUp(IInitializePotentialDragHandler handler, BaseEventData eventData)
		{
			handler.OnInitializePotentialDrag(_lastEventData);
		}

		public override bool IsActive()
		{
			// Active needs an adapter with at least one item and content that can scroll.
			return base.IsActive() && Adapter != null && Adapter.ItemCount >= 1 && SizeContentMoreViewRect();
		}

		private bool SizeContentMoreViewRect()
		{
			var axis = MoveAxis;
			// With both buffers empty, every item is visible, so the sizes decide. Any buffered
			// holder means the content overflows the view.
			if (_right.Count==0 && _left.Count == 0)
				return ContentSize.size[axis] >= ViewRectTransform.rect.size[axis] * ViewRectTransform.lossyScale[axis];

			return true;
		}

		/// <summary>
		/// Returns the offset of item position from ContentSize's position on the scroll axis,
		/// adding padding, item sizes and spacing before it. The index is capped at ItemCount.
		/// </summary>
		public float GetContentPositionAt(int position)
		{
			var axis = MoveAxis;
			var scale = Content.RectTransform.lossyScale[axis];
			var adapterCount = Adapter.ItemCount;
			var index = Math.Min(position, adapterCount);
			// Trace for position 2 with 100-unit items, spacing 10, top padding 20 and scale 1: 10
			// + 20 + 200, so 230 past ContentSize.position.
			var originalPosition = ContentSize.position[axis] + LayoutGroup.spacing * scale * Math.Max(0, index - 1);

			switch (DirectionScroll)
			{
				case DirectionVariants.Horizontal:
					originalPosition += LayoutGroup.padding.left * scale;
					break;
				case DirectionVariants.Vertical:
					originalPosition += LayoutGroup.padding.top * scale;
					break;
			}

			for (var i = 0; i < index; i++)
			{
				var holderInfo = Adapter.GetViewHolderInfo(i);
				float holderSize;
				if (holderInfo.IsVariableSize)
				{
					var element = Adapter.GetValue(i);
					holderSize = holderInfo.GetSize(element, Content.RectTransform, axis);
				}
				else
				{
					holderSize = holderInfo.rectTransform.rect.size[axis];
				}
				
				originalPosition += holderSize * scale;
			}

			return originalPosition;
		}

		/// <summary>
		/// Chooses the pool container Awake builds.
		/// </summary>
		private enum TypePool
		{
			ContentPool,
			UIVisiblePool,
			GameObjectActivePool
		}

		/// <summary>
		/// Which bound the content overshoots, as set by CalculateOffset.
		/// </summary>
		public enum DirOffset : byte
		{
			None = 0,
			Left = 1,
			Right = 2
		}

		public enum States
		{
			None = 0,
			Drag = 1,
			Elastic = 2,
			Centring = 3
		}

		public enum DirectionVariants : byte
		{
			Horizontal = 0,
			Vertical = 1
		}

		public enum MoveProcessingVariants : byte
		{
			Normal = 0,
			Centring = 1,
			Inertia = 2
		}

		public enum BoundariesProcessingVariants : byte
		{
			Normal = 0,
			Elastic = 1
		}

		/// <summary>
		/// Serializable, so listeners can be assigned in the Unity inspector.
		/// </summary>
		[Serializable]
		public class InfiniteScrollChangeValue : UnityEvent<float>
		{
		}
	}
}
