/*
 * Runs the chest-opening screen: chests announced by the lobby are counted per type, sent to the
 * multiplayer layer to be opened, and each opened result is played out one collection part at a
 * time. Server results arrive through the "OpenChestItems" callback and are appended to _items. A
 * click drives the state pair _indexChests/_indexItem through ChestClicked. ChestController calls
 * back into OpenNextItem, whose part flies into its slot and calls OnComplete. PlayNextItem then
 * waits for the item animator and either stops or, in auto-move mode, clicks again. The _isAnimate
 * flag keeps a second click out while one step is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Attributes;
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.GrayscaleImageComponents;
using Assets.Scripts.UI.Views.Chests;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.UIPool;
using ByteSheep.Events;
using Collections;
using DG.Tweening;
using Extensions.Tasks;
using Newtonsoft.Json;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.LocalSave.SaveModel;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using Scripts;
using Scripts.UI.Extensions.DOTween;
using TMPro;
using UI;
using UI.ImageEffects;
using UI.Views.Chests;
using UI.Views.Lobby.Collections.Holders.Preview;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;

namespace Assets.Scripts.UI.Views.Table.Chest
{
    public class ChestOpenActivity : BaseUIView
    {
        /// <summary>
        /// Per-alias counter badge; its Id must match a chest alias for AddChest and OpenChest to
        /// find it.
        /// </summary>
        [Serializable]
        private class ChestCountView
        {
            [NonSerialized]
            private bool _isActive;
            [NonSerialized]
            private bool _isInit;
            [NonSerialized]
            private int _count;
            
            [SerializeField] private string _id;
            [SerializeField] private Text _countLabel;
            [SerializeField] private LayoutElement _rootLayoutElement;
            [SerializeField] private CanvasGroup _canvasGroup;
            
            public string Id => _id;
            public int Count => _count;

            /// <summary>
            /// Offset is +1 when a chest is added and -1 when the next chest is opened; the badge
            /// hides itself once the count drops to zero or below, e.g. 1 + (-1) = 0 turns it off.
            /// </summary>
            public void ChangeChests(int offset)
            {
                _count += offset;
                _countLabel.text = "x" + _count;
                SetActive(_count > 0);
            }

            public void SetActive(bool active)
            {
                // Until the first activation the badge is only included in or excluded from
                // layout; later calls play the Active/Disable tweens only when the state really
                // changes.
                if (!_isInit)
                {
                    if (active)
                    {
                        var canvasGo = _canvasGroup.gameObject;
								// SendMessage needs an active object, so an inactive badge gets
								// the Show tween through a Task whose condition becomes true once
								// the object is active in the hierarchy or destroyed.
								if (!canvasGo.activeInHierarchy)
								{
									new Task(() => 
									{
										// Unity's overloaded null check, so a badge destroyed
										// while waiting gets no message.
										if (canvasGo != null && !canvasGo.Equals(null))
										{
											canvasGo.SendMessage("DORestartById", "Show", SendMessageOptions.DontRequireReceiver);
										}
									}, () => canvasGo == null || canvasGo.Equals(null) || canvasGo.activeInHierarchy, false).Start();
								}
								else
								{
									canvasGo.SendMessage("DORestartById", "Show", SendMessageOptions.DontRequireReceiver);
								}
                        _isInit = true;
                    }
                    // Hidden badges that have not shown yet take no space in the layout group.
                    _rootLayoutElement.ignoreLayout = !active;
                }
                else if (active != _isActive)
                {
                    var id = active ? "Active" : "Disable";
                    _canvasGroup.gameObject.BroadcastMessage("DORestartById", id, SendMessageOptions.DontRequireReceiver);
                }
                _isActive = active;
            }
            
            /// <summary>
            /// Called from Remove so the next session starts hidden, uninitialised and at zero; the
            /// Show tween then plays again on first use.
            /// </summary>
            public void Reset()
            {
                _isInit = false;
                _canvasGroup.alpha = 0;
                _count = 0;
            }
        }

        /// <summary>
        /// Local waypoints, relative to CollectionItemRect's parent, that a flying part follows;
        /// ShowNextItem overwrites the last point with the part's target slot.
        /// </summary>
        [Serializable]
        private class Path
        {
            public Vector3[] Positions;

            public int Count
            {
                get
                {
                    // A path that was never filled in counts as empty, and the gizmo drawing skips
                    // it.
                    if (Positions == null)
                    {
                        return 0;
                    }
                    return Positions.Length;
                }
            }

            /// <summary>
            /// Maps each local waypoint through the content transform so the editor can draw it in
            /// world space.
            /// </summary>
            public IEnumerable<Vector3> WorldPositions(Transform content)
            {
                return Positions.Select(content.TransformPoint);
            }
        }

        /// <summary>
        /// Local anchored positions of the flying mask: StartPoint is the fixed launch point;
        /// EndPoint is recomputed for each part in ShowNextItem.
        /// </summary>
        [SerializeField] private Vector2 StartPoint;
        [SerializeField] private Vector2 EndPoint;
        [SerializeField] private Transform _peviewContent;
        [SerializeField] private RectTransform _gridContent;
        [SerializeField] private GridLayoutGroup _gridLayout;
        /// <summary>
        /// Cell sprite for GenerateGrid, loaded from the activity_chests resources on every Show.
        /// </summary>
        private Sprite _gridSprite;
        
        [SerializeField] private TextMeshProUGUI _currentChestName;
        [SerializeField] private Animator _itemAnimator;
        [SerializeField] private UnityEvent _onCompleteItem;
        [SerializeField] private AdvancedEvent _onShow;
        [SerializeField] private UnityEvent _onBeginMove;
        [SerializeField] private UnityEvent _onEndMove;
        [SerializeField] private UnityEvent _onEndMoveDublicate;
        [SerializeField] private AdvancedEvent _onHideItem;
        [SerializeField] private AdvancedEvent _onItemLocked;
        [SerializeField] private AdvancedEvent _onItemNotLocked;
        [SerializeField] private UnityEvent _onCompleteAddItem;
        [SerializeField] private ChestCountView[] _chestCount;
        [SerializeField] private Text _itemStateText;
        [SerializeField] private TextMeshProUGUI _itemsInChestText;
        [SerializeField] private Text _itemNameText;
        /// <summary>
        /// Index into _items of the chest being played; once it reaches _items.Count the next click
        /// closes the view.
        /// </summary>
        private int _indexChests;
        /// <summary>
        /// Index of the next part within the current chest; -1 means the chest has not been spawned
        /// yet and the next click opens it.
        /// </summary>
        private int _indexItem;
        /// <summary>
        /// True while a click is being processed or a part is animating; ChestClicked ignores
        /// clicks while it is set.
        /// </summary>
        private bool _isAnimate;
        [SerializeField] private RectTransform CollectionItemRect;
        [SerializeField] private RectTransform ItemUnderMaskRect;
        [SerializeField] private RectTransform MaskOfItem;
        [SerializeField] private RectTransform GlowImage;
        [SerializeField] private GameObject _lockBlock;
        [SerializeField] private Text _lockMessage;
        [SerializeField] private Text _dublicateChips;
        [SerializeField] private DOTweenAnimation _chestInfoAnimation;
        [SerializeField] private GrayscaleRect _grayScaleMas;
        [SerializeField] private bool _autoMove;
        [Range(1f, 5f)]
        [SerializeField] private float _autoMoveSpeed = 1;
        [SerializeField] private AdvancedEvent _onAutoMoveEnabled;
        /// <summary>
        /// Set when auto-move is requested mid-animation; PlayNextItem turns it into _autoMove
        /// after the current part lands.
        /// </summary>
        [SerializeField] private bool _autoMoveToNext;
        /// <summary>
        /// Pool of grid cell images reused by GenerateGrid; it only grows, and extra cells are
        /// hidden.
        /// </summary>
        [SerializeField] private readonly List<Image> _gridElements = new();
        /// <summary>
        /// Number of clicks waiting to be replayed by ValidateClickQueue; int.MaxValue keeps
        /// auto-move running, and Escape only closes when it is zero.
        /// </summary>
        private int _clickCount;
        private bool _canClick;
        /// <summary>
        /// _preview shows the whole item under the grid; _previewPart shows the same item behind
        /// the moving piece mask.
        /// </summary>
        private ICollectionItemPreview _preview;
        private ICollectionItemPreview _previewPart;
        private CollectionItem _currentCollectionItem;
        [SerializeField] private Path[] _paths;
        [SerializeField] private AdvancedEvent _onViewRemoved;
        [SerializeField] private AdvancedEvent _onViewShowed;  
        /// <summary>
        /// Divisor for every animation duration. At auto-move speed 2 the 0.8s flight takes 0.4s;
        /// outside auto-move it stays 1.
        /// </summary>
        private float SpeedAnimations => _autoMove ? _autoMoveSpeed : 1;
        /// <summary>
        /// Chest ids already counted and sent to be opened, mapped to their alias; it keeps a chest
        /// from being counted or opened twice when Show and LoadData both pass NewChests in.
        /// </summary>
        private Dictionary<string, string> _chestsType = new Dictionary<string, string>();
        /// <summary>
        /// Opened chests returned by the server in arrival order; ChestClicked walks them through
        /// _indexChests.
        /// </summary>
        private readonly List<OpenedChestModel> _items = new List<OpenedChestModel>();
        /// <summary>
        /// Hash of the item animator state that ItemAnimatorIsReady waits for before the next part
        /// may start.
        /// </summary>
        private readonly int _waitNextCommandItemAnimatorState = Animator.StringToHash("WaitNextCommand");
        /// <summary>
        /// Created once and reused whenever a finished flight has to wait for the animator.
        /// </summary>
        private TaskWithArgs<ItemPart> _onCompleteMoveTask;

        /// <summary>
        /// The subscription is made in the constructor through InstanceBase.Execute, so chests
        /// announced while the view is hidden are still collected into NewChests.
        /// </summary>
        public ChestOpenActivity() 
        {
            InstanceBase<LobbyManager>.Execute(() =>
            {
                InstanceBase<LobbyManager>.Instance.NewChestsAdded += OnNewChestsAdded;
            });
        }

        public List<NewChest> NewChests { get; set; }

        protected override void Awake()
        {
            base.Awake();
            this.InjectInstanceBase();
            MaskOfItem.gameObject.SetActive(false);
            // The per-item stencil cache is rebuilt here, so matrices are kept for the life of
            // this component.
            _cachedStencils = new();
            CollectionItemRect.gameObject.SetActive(false);
            _itemNameText.text = string.Empty;
            // Keeps NewChests non-null for OnNewChestsAdded unless someone assigned a list before
            // Awake.
            NewChests ??= new List<NewChest>();
        }
        
        private void OnDestroy()
        {
            // The LobbyManager may already be gone at teardown, so it is only unsubscribed when it
            // still exists.
            if (InstanceBase<LobbyManager>.IsInitialized)
            {
                InstanceBase<LobbyManager>.Instance.NewChestsAdded -= OnNewChestsAdded;
            }
        }

        protected override void Update()
        {
            // Escape only closes between steps: not during auto-move, not before the first chest
            // result has enabled clicking, and not while clicks are queued.
            if (Input.GetKeyDown(KeyCode.Escape) && !_autoMove && _canClick && _clickCount == 0)
            {
                Close();
            }
        }
        
        private void OnDrawGizmosSelected()
        {
            if (_paths == null)
            {
                return;
            }
            var cont = CollectionItemRect.parent;
            foreach (var path in _paths)
            {
                if (path.Count == 0)
                {
                    continue;
                }

                // Each path is drawn starting from StartPoint, as the runtime tween starts there
                // too.
                var points = new[] {cont.TransformPoint(StartPoint)}.Concat(path.WorldPositions(cont)).ToArray();
                iTween.DrawPathGizmos(points, Color.red);
            }
        }
        
        protected override void Close()
        {
            // Clicking is turned off first so nothing queued can restart the sequence while the
            // view closes.
            _canClick = false;
            if (InstanceBase<ChestController>.IsInitialized)
            {
                InstanceBase<ChestController>.Instance.SetActive(false);
            }

            if (InstanceBase<MultiplayerController>.IsInitialized)
            {
                // Asks the multiplayer layer for fresh collection info after parts were added
                // locally during the session.
                InstanceBase<MultiplayerController>.Instance.GetProfileCollectionsInfo();
            }
            base.Close();
        }

        public override IEnumerator Show()
        {
            if (_onViewShowed != null)
            {
                _onViewShowed.Invoke();
            }
            _gridSprite = (Sprite) ResourcesSystem.GetObject(new ElementCategory(nameof(ElementCategoryEnum.activity_chests), "GridCell"));
            // The back button stays locked while the screen is shown; Hide and Remove unlock it.
            BackButtonController.LockBackButton(MapName, true);
            yield return base.Show();
            // After the base show the view closes if there is neither a pending chest nor an
            // opened result, and logs an error.
            if ((NewChests == null || NewChests.Count == 0) && (_items == null || _items.Count == 0))
            {
                SyrinoLogger.LogError("ChestOpenActivity:: ShowError: Chests is empty");
                Close();
                yield break;
            }
            // Repeats the LoadData refresh; chests already in _chestsType are skipped, so counters
            // are not raised twice.
            UpdateChestVisualValues();
        }

        protected override IEnumerator LoadData()
        {
            if ((NewChests == null || NewChests.Count == 0) && (_items == null || _items.Count == 0))
            {
                SyrinoLogger.LogError("ChestOpenActivity:: LoadDataError: Chests is empty");
                Close();
                yield break;
            }
            UpdateChestVisualValues();
            // Clears queued clicks from an earlier session.
            _clickCount = 0;
            // The callback is removed before it is added, so repeated LoadData calls leave one
            // registration and each server result is handled once.
            InstanceBase<MultiplayerModel>.Instance.RemoveCallback("OpenChestItems", OnChestOpened);
            InstanceBase<MultiplayerModel>.Instance.AddCallback("OpenChestItems", OnChestOpened, true);
        }

        /// <summary>
        /// Sends every pending chest to AddChest, then hides each badge whose count is still zero
        /// so unused chest types take no space.
        /// </summary>
        private void UpdateChestVisualValues()
        {
            var chestsCount = ChestsCountView;
            if (NewChests != null)
            {
                AddChest(NewChests);
            }

            foreach (var keyValue in chestsCount)
            {
                if (keyValue.Value.Count == 0)
                {
                    keyValue.Value.SetActive(false);
                }
            }
        }

        public override IEnumerator Hide()
        {
            BackButtonController.LockBackButton(MapName, false);
            yield return base.Hide();
        }

        public override IEnumerator Remove()
        {
            // Pending chests are cleared, but the ids in _chestsType stay recorded.
            NewChests?.Clear();
            // Both previews go back to the shared pool so the next session can reuse their objects
            // by item type.
            if (_preview != null)
                SendToPool(_preview.Type, ref _preview);
            if (_previewPart != null)
                SendToPool(_previewPart.Type, ref _previewPart);
            BackButtonController.LockBackButton(MapName, false);
            InstanceBase<MultiplayerModel>.Instance.RemoveCallback("OpenChestItems", OnChestOpened);
            yield return base.Remove();
            // Rewinds the chest title/info tween, so OpenChest can play it again from the start.
            _chestInfoAnimation.DORewindAllById("ShowChestInfo");
            _autoMove = false;
            _items.Clear();
            foreach (var count in _chestCount)
            {
                count.Reset();
            }
            
            if (_onViewRemoved != null)
            {
                _onViewRemoved.Invoke();
            }
            // Turns the grayscale effect off on every child, undoing what SetStencilShader
            // enabled.
            _grayscaleModificators.Clear();
            GetComponentsInChildren(_grayscaleModificators);
            foreach (var grayscaleModificator in _grayscaleModificators)
            {
                grayscaleModificator.enabled = false;
            }
        }

        /// <summary>
        /// True when no lock block is showing and the item to show differs from the current
        /// preview; ChestClicked then hides the old item and delays the chest by 0.35s / speed.
        /// </summary>
        public bool NextItemChange(CollectionItem item)
        {
            return !_lockBlock.activeSelf && (_preview == null || _preview.Id != item.Key);
        }

        private Dictionary<string, ChestCountView> _chestCountDic;
        /// <summary>
        /// Lazily built map from alias to badge; if two badges share an Id, the later one in the
        /// array wins.
        /// </summary>
        private Dictionary<string, ChestCountView> ChestsCountView
        {
            get
            {
                if (_chestCountDic == null)
                {
                    _chestCountDic = new Dictionary<string, ChestCountView>(_chestCount.Length);
                    foreach (var view in _chestCount)
                    {
                        _chestCountDic[view.Id] = view;
                    }
                }
                return _chestCountDic;
            }
        }

        /// <summary>
        /// Static, so the pool and the prefab category are shared by every instance and kept after
        /// the view is destroyed; each is created again only when missing or destroyed.
        /// </summary>
        private static PoolZone _previewPool;
        private static GameObjectCategory _previewCategory;

        /// <summary>
        /// Takes the caller's reference by ref and nulls it after parking the object in the pool
        /// under its type; with no type, no preview or no pool service it returns and leaves the
        /// reference as it is.
        /// </summary>
        private void SendToPool(string type, ref ICollectionItemPreview preview)
        {
            if (string.IsNullOrEmpty(type) || preview == null || !InstanceBase<PoolServices>.IsInitialized)
            {
                return;
            }
            
            if (_previewPool == null || _previewPool.IsDestroy)
            {
                _previewPool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("ChestItemPreview");
            }
            _previewPool.Add(type, preview.gameObject);
            preview = null;
        }

        /// <summary>
        /// Reuses a pooled preview of the given type when there is one, re-parented without keeping
        /// world position; otherwise it instantiates the prefab of that type from the
        /// collections_item_preview category. A missing prefab is logged locally and remotely, and
        /// null is returned.
        /// </summary>
        private ICollectionItemPreview GetPreview(string type, Transform parant)
        {
            if (!InstanceBase<PoolServices>.IsInitialized)
            {
                return null;
            }
            
            if (_previewPool == null || _previewPool.IsDestroy)
            {
                _previewPool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("CollectionsPreview");
            }
            
            if (_previewCategory == null)
            {
                _previewCategory = (GameObjectCategory)ResourcesSystem.GetCategory("collections_item_preview");
            }
            
            if (_previewPool.Get(type) is GameObject preview)
            {
                preview.transform.SetParent(parant, false);
                return preview.GetComponent<ICollectionItemPreview>();
            }
            
            _previewCategory.Dictionary.TryGetValue(type, out var prefab);
            if (prefab == null)
            {
                var error = "CollectionItemView:: GetPreviewError: not found preview with item type: " + type;
                SyrinoLogger.LogError(error);
                InstanceBase<RemoteLogger>.Instance.LogMessage("CollectionsError", error);
                return null;
            }

            return Instantiate(prefab, parant, false).GetComponent<ICollectionItemPreview>();
        }

        /// <summary>
        /// One step of the sequence per call: it spawns the next chest, moves to the next chest, or
        /// closes after the last. For a next part it asks ChestController to open the chest, which
        /// later calls OpenNextItem.
        /// </summary>
        public void ChestClicked()
        {
            if (!_canClick)
            {
                return;
            }
            if (_isAnimate)
            {
                return;
            }
            _isAnimate = true;
            // All results played out: the next click closes the view.
            if (_indexChests >= _items.Count)
            {
                Close();
                return;
            }
            if (_indexItem == -1)
            {
                OpenChest();
            }
            else if (!TrySelectNextChest())
            {
                TrySelectNextItem();
                if (_preview == null || string.IsNullOrEmpty(_preview.Id))
                {
                    // No preview yet: the chest opens with -1 as its delay argument and no hide
                    // step.
                    InstanceBase<ChestController>.Instance.OpenChest(-1);
                }
                else
                {
                    var nextItemChanged = NextItemChange(_currentCollectionItem);
                    // Example: with the item changing in auto-move at speed 2, the hide tween runs
                    // and the chest waits 0.35 / 2 = 0.175s; an unchanged item passes -1.
                    var time = nextItemChanged ? 0.35f / SpeedAnimations : -1f;
                    if (nextItemChanged)
                    {
                        _onHideItem.Invoke();
                    }
                    InstanceBase<ChestController>.Instance.OpenChest(time);
                }
            }
        }

        /// <summary>
        /// Moves _indexItem past parts whose collection or item is not in CollectionsInfo, then
        /// caches the matching CollectionItem. If the skipping runs off the end of the chest,
        /// TrySelectNextChest moves on and _currentCollectionItem keeps its old value.
        /// </summary>
        private void TrySelectNextItem()
        {
            var collectionsInfo = InstanceBase<ItemsCollectionsManager>.Instance.CollectionsInfo;
            while (true)
            {
                var items = _items[_indexChests].Items;
                if (TrySelectNextChest())
                {
                    return;
                }
                // _indexItem is in range here because TrySelectNextChest just checked it against
                // this chest's part array.
                var part = items[_indexItem];
                if (!collectionsInfo.ContainsKey(part.CollectionId))
                {
                    _indexItem++;
                    continue;
                }
                var etalonCol = collectionsInfo[part.CollectionId];
                var etalonColItems = etalonCol.Items;
                if (!etalonColItems.ContainsKey(part.ItemId))
                {
                    _indexItem++;
                    continue;
                }
                break;
            }
            var currentItem = _items[_indexChests].Items[_indexItem];
            _currentCollectionItem = collectionsInfo[currentItem.CollectionId].Items[currentItem.ItemId];
        }

        private readonly List<GrayscaleModificator> _grayscaleModificators = new List<GrayscaleModificator>();
        /// <summary>
        /// Feeds the ownership matrix to the grayscale mask and turns on every grayscale modifier
        /// under the collection item, so unowned cells are greyed.
        /// </summary>
        private void SetStencilShader(int[,] stencil)
        {
            _grayScaleMas.SetMask(stencil);
            _grayscaleModificators.Clear();
            CollectionItemRect.GetComponentsInChildren(_grayscaleModificators);
            foreach (var grayscaleModificator in _grayscaleModificators)
            {
                grayscaleModificator.enabled = true;
            }
        }

        /// <summary>
        /// Sizes the mask to one cell of the stencil and slides the full item image under it so
        /// only that piece shows. Example: a 2x3 matrix and piece 4 give x = 4 / 3 = 1 and y = 4 %
        /// 3 = 1, so the image shifts by (-width, +height).
        /// </summary>
        private void SetMaskItem(CollectionItem currentItem, int piece)
        {
            // Relies on SetPreviewIcon having cached the matrix for this item earlier in
            // OpenNextItem.
            int[,] matrix = _cachedStencils[currentItem.Key];
            float width = CollectionItemRect.rect.width / matrix.GetLength(0);
            float height = CollectionItemRect.rect.height / matrix.GetLength(1);
            
            int x = piece / matrix.GetLength(1);
            int y =  piece  % matrix.GetLength(1);
            
            MaskOfItem.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            MaskOfItem.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            ItemUnderMaskRect.anchoredPosition = new Vector2(-width * x, height * y);
            // The moving piece is shown in colour, so grayscale is turned off under the mask.
            _grayscaleModificators.Clear();
            MaskOfItem.GetComponentsInChildren(_grayscaleModificators);
            foreach (var grayscaleModificator in _grayscaleModificators)
            {
                grayscaleModificator.enabled = false;
            }
        }

        /// <summary>
        /// Converts the piece's cell (quotient and remainder of the index by the column count) into
        /// an anchored offset measured in mask-sized cells, with y negated so rows go downward.
        /// </summary>
        private Vector2 GetPieceFinalPos(CollectionItem currentItem, int piece)
        {
            var point = GetPostion(currentItem, piece);

            return new Vector2(
                MaskOfItem.rect.width * point.x,
                -MaskOfItem.rect.height * point.y);
        }

        private Point GetPostion(CollectionItem currentItem, int piece)
        {
            int[,] matrix;
            // Uses the cached stencil when there is one, otherwise builds a matrix only for its
            // size from the item's level part count; only the column count matters here.
            if (!_cachedStencils.ContainsKey(currentItem.Key))
                matrix = CollectionItemsHelper.GetMatrix(InstanceBase<ItemsCollectionsManager>.Instance.GetLevelInfo(currentItem.Rank).Parts);
            else
                matrix = _cachedStencils[currentItem.Key];
            
            int length = matrix.GetLength(1);
            return new Point(piece / length, piece % length);
        }

        /// <summary>
        /// Shows the current chest: its translated title, the part counter, the spawned chest
        /// model, and the info tween. _indexItem is set to 0 so the next click selects a part.
        /// </summary>
        private void OpenChest()
        {
            var chest = _items[_indexChests];
            
            _currentChestName.text = ResourcesService.Translate($"CHEST_TITLE_{chest.ChestAlias}");
            
            UpdateItemInChest();
            
            InstanceBase<ChestController>.Instance.Spawn(chest.ChestAlias);

            _indexItem = 0;
            _chestInfoAnimation.DOPlayAllById("ShowChestInfo");
            // The previous chest's badge is decremented only when the next chest opens.
            if (_indexChests > 0)
            {
                var previousAlias = _items[_indexChests - 1].ChestAlias;
                var chestsCount = ChestsCountView;
                if (chestsCount.ContainsKey(previousAlias))
                {
                    chestsCount[previousAlias].ChangeChests(-1);
                }
            }
        }

        /// <summary>
        /// When the current chest has no parts or all have been shown, it switches to the next
        /// chest and clears _isAnimate so the recursive ChestClicked is not blocked; that call
        /// spawns the next chest or closes after the last one.
        /// </summary>
        private bool TrySelectNextChest()
        {
            //item part
            var chest = _items[_indexChests];
            var groups = chest.Items;
            if (groups.Length == 0 || _indexItem >= groups.Length)
            {
                _indexItem = -1;
                _indexChests++;
                _isAnimate = false;
                ChestClicked();
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Refreshes the preview once an item has been hidden, but only when a result has arrived,
        /// because _currentCollectionItem is set from _items.
        /// </summary>
        public void HideItemComplteted()
        {
            if (_items.Count > 0)
            {
                SetPreviewIcon(_currentCollectionItem);
            }
        }

        /// <summary>
        /// Called back by ChestController when the chest has opened for a part: it refreshes the
        /// item preview, shows locked or unlocked state for the part's collection, then launches
        /// the piece.
        /// </summary>
        private void OpenNextItem()
        {
            SetPreviewIcon(_currentCollectionItem);
            
            //item part
            var chest = _items[_indexChests];
            var groups = chest.Items;
            
            CollectionItemRect.gameObject.SetActive(true);

            var currentItem = groups[_indexItem];
            var etalonCol = InstanceBase<ItemsCollectionsManager>.Instance.CollectionsInfo[currentItem.CollectionId];
            ProfileCollection profileCol = PlayerDataStorage.Collection.GetCollection(currentItem.CollectionId);
            // The locked event only fires when it is assigned; with a locked collection and no
            // event neither branch runs.
            if (profileCol != null && profileCol.IsLocked && _onItemLocked != null)
            {
                _onItemLocked.Invoke();
                _lockMessage.text = etalonCol.ConditionMessage;
            }
            else if (_onItemNotLocked != null)
            {
                _onItemNotLocked.Invoke();
            }
            
            ShowNextItem(_currentCollectionItem, currentItem);
        }

        /// <summary>
        /// Places the piece mask at StartPoint over the right slice of the item, then after 0.35s /
        /// speed flies it along a path to its slot in 0.8s / speed. OnComplete runs at once if the
        /// animator is ready, otherwise when it becomes ready.
        /// </summary>
        private void ShowNextItem(CollectionItem currentItem, ItemPart part)
        {
            if (_onShow != null)
            {
                _onShow.Invoke();
            }
            //setup position for showing and setup sprite for showing          
            var pieceIndex = part.Index;
            
            SetPreviewPart();
            MaskOfItem.gameObject.SetActive(true);
            GlowImage.gameObject.SetActive(true);
            SetMaskItem(currentItem, pieceIndex);
            
            // The target is offset by half the mask size (y negated) so the mask ends centred on
            // its cell instead of at the cell corner.
            var size = MaskOfItem.rect.size / 2;
            size.y = -size.y;
            EndPoint = GetPieceFinalPos(currentItem, pieceIndex) + size;
            MaskOfItem.anchoredPosition = StartPoint;
            
            //Animate
            var path = _paths[_indexItem % _paths.Length].Positions;
            path[path.Length - 1] = EndPoint;
            
            // New parts are written to player data before the flight starts; duplicate parts are
            // not written, and OnComplete shows their chip compensation.
            if (!part.IsDublicated)
            {
                PlayerDataStorage.Collection.AddPartToItem(currentItem, part.Index, part.CollectionId);
            }
            new TimerTask(0.35f / SpeedAnimations, () =>
            {
                var tween = MaskOfItem.DOAnchoredPositionPath(path, 0.8f / SpeedAnimations, PathType.Linear);
                tween.onComplete = () =>
                {
                    if (ItemAnimatorIsReady())
                    {
                        OnComplete(part);
                    }
                    else
                    {
                        if (_onCompleteMoveTask == null)
                        {
                            _onCompleteMoveTask = new TaskWithArgs<ItemPart>(OnComplete, ItemAnimatorIsReady);
                        }
                        _onCompleteMoveTask.SetArgs(part).Start();
                    }
                };
                tween.Play();
                if (_onBeginMove != null)
                {
                    _onBeginMove.Invoke();
                }
            }).Start();
            // Increments right after scheduling, so the path choice and the next click use the
            // next part.
            _indexItem++;
        }

        /// <summary>
        /// Ready means the animator still exists, is initialised, is not blending on layer 0, and
        /// sits in the WaitNextCommand state; both the flight end and the next step wait for this.
        /// </summary>
        private bool ItemAnimatorIsReady() => _itemAnimator != null
                                              && !_itemAnimator.Equals(null)
                                              && _itemAnimator.isInitialized
                                              && !_itemAnimator.IsInTransition(0) && _itemAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(_waitNextCommandItemAnimatorState);

        /// <summary>
        /// Shows an item's name, owned-part count and grid of missing pieces, and puts its preview
        /// in place. The stencil is built once per item from the player's parts; later changes go
        /// through OnComplete on the same cached array.
        /// </summary>
        private void SetPreviewIcon(CollectionItem item)
        {
            _itemNameText.text = ResourcesService.Translate(item.Key);
            var level = InstanceBase<ItemsCollectionsManager>.Instance.GetLevelInfo(item.Rank);
            string collectionId = InstanceBase<ItemsCollectionsManager>.Instance.GetCollectionId(item.Key);
            bool haveItemPart = PlayerDataStorage.Collection.GetHaveItemPart(collectionId, item.Key, out var indexes);
            // The text shows all parts when the player has the item whole, otherwise the count of
            // owned part indexes.
            var parts = haveItemPart ? level.Parts : indexes.Length;
			
            int[,] matrix;
            if (!_cachedStencils.ContainsKey(item.Key))
            {
                var tmp = CollectionItemsHelper.GetMatrix(level.Parts);
                _cachedStencils[item.Key] = tmp;
                matrix = tmp;
                if (!haveItemPart)
                {
                    CollectionItemsHelper.SetMatrixValues(matrix, indexes);
                }
                else
                {
                    // An item the player already has whole gets a fully set matrix, so no grid
                    // cells show.
                    SetFullMatrix(matrix);
                }
            }
            else
            {
                matrix = _cachedStencils[item.Key];
            }
            GenerateGrid(matrix);

            SetStencilShader(matrix);

            _itemStateText.text = parts + "/" + level.Parts;


            // A preview of another kind is pooled and a fresh one fetched, while a preview of the
            // right kind is kept and just given the new key.
            if (_preview != null && _preview.Id != item.Type)
            {
                SendToPool(_preview.Type, ref _preview);
            }
            
            if (_preview == null)
            {
                _preview = GetPreview(item.Type, _peviewContent);
            }
            
            if (_preview != null)
            {
                _preview.SetData(item.Key);
            }
        }

        /// <summary>
        /// Same reuse rule as the main preview, but the object is parented under ItemUnderMaskRect
        /// so the flying mask reveals one piece of it.
        /// </summary>
        private void SetPreviewPart()
        {
            if (_previewPart != null && _previewPart.Type != _currentCollectionItem.Type)
            {
                SendToPool(_previewPart.Type, ref _previewPart);
            }
            
            if (_previewPart == null)
            {
                _previewPart = GetPreview(_currentCollectionItem.Type, ItemUnderMaskRect);
            }
            
            if (_previewPart != null)
            {
                _previewPart.SetData(_currentCollectionItem.Key);
            }
        }

        /// <summary>
        /// Draws one cell per matrix entry over the item, visible only where the entry is 0 (piece
        /// missing). Cells are reused from _gridElements, and unused cells are hidden.
        /// </summary>
        private void GenerateGrid(int[,] matrix) 
        {
            int index = 0;
			int rows = matrix.GetLength(0);
		    int columns = matrix.GetLength(1);
            RectTransform rectTransform = _gridContent;
            
            // Cell size fills the rect after spacing. Example: width 300, 3 rows and spacing 6
            // give 300/3 - 6/3*2 = 96, and 3*96 + 2*6 = 300.
            float width = rectTransform.rect.width / rows - _gridLayout.spacing.x / rows * (rows - 1);
            float height = rectTransform.rect.height / columns - _gridLayout.spacing.y / columns * (columns - 1);
            _gridLayout.cellSize = new Vector2(width, height);
            
			for (int i = 0; i < rows; i++)
			{
                for (int j = 0; j < columns; j++)
				{
                    Image image;
                    if (index >= _gridElements.Count)
                    {
                        // New cells carry a GrayscaleModificator so SetStencilShader and Remove
                        // can switch their effect too.
                        image  = new GameObject("cell",
                                typeof(Image), typeof(GrayscaleModificator))
                            .GetComponent<Image>();
                        image.transform.SetParent(_gridContent, false);
                
                        image.sprite = _gridSprite;
                        image.color = new Color32(56, 76, 126, 255);
                        image.type = Image.Type.Sliced;
                        image.raycastTarget = false;
                        _gridElements.Add(image);
                    }
                    else
                    {
                        image = _gridElements[index];
                        image.gameObject.SetActive(true);
                    }
                    image.enabled = matrix[i, j] == 0;
                    index++;
                }
            }

			// Continues from the last used index to hide cells left over from a larger matrix.
			for (; index < _gridElements.Count; index++)
			{
                _gridElements[index].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Marks every cell as owned so the grid draws no missing pieces.
        /// </summary>
        private void SetFullMatrix(int[,] matrix)
        {
            for (int i = 0; i < matrix.GetLength(0); i++)
            {
                for (int j = 0; j < matrix.GetLength(1); j++)
                {
                    matrix[i, j] = 1;
                }
            }
        }
        
        /// <summary>
        /// Ownership matrices per item key; 1 marks an owned piece and 0 a missing one.
        /// SetPreviewIcon fills it and OnComplete updates it.
        /// </summary>
        private Dictionary<string, int[,]> _cachedStencils = new Dictionary<string, int[,]>();
        /// <summary>
        /// Runs when a piece lands. It marks the piece as owned in the cached matrix, redraws the
        /// grid, stencil and counters, fires the duplicate or normal landing event, then schedules
        /// the next step. A completed collection first shows dialogs.
        /// </summary>
        private void OnComplete(ItemPart part)
        {
            // Snaps the mask exactly onto its target and forces a layout update, in case the tween
            // stopped a little short.
            MaskOfItem.anchoredPosition = EndPoint;
            MaskOfItem.ForceUpdateRectTransforms();
            var etalonCol = InstanceBase<ItemsCollectionsManager>.Instance.CollectionsInfo[part.CollectionId];
            var etalonItem = etalonCol.Items[part.ItemId];
            var matrix = _cachedStencils[etalonItem.Key];
            
            if (part.IsDublicated)
            {
                _dublicateChips.text = BigNumberToShortString.GetCompleteFormattedString(part.Compensation.ToString());
                if (_onEndMoveDublicate != null)
                {
                    _onEndMoveDublicate.Invoke();
                }
            }
            else if (_onEndMove != null)
            {
                _onEndMove.Invoke();
            }

            var point = GetPostion(etalonItem, part.Index);
            System.MatrixExtensions.MatrixUtil.SetMatrixValue(matrix, point, 1);

            GenerateGrid(matrix);

            SetStencilShader(matrix);

            var level = InstanceBase<ItemsCollectionsManager>.Instance.GetLevelInfo(etalonItem.Rank);
            bool haveItemPart = PlayerDataStorage.Collection.GetHaveItemPart(part.CollectionId, part.ItemId, out int[] indexes);
            var parts = haveItemPart ? level.Parts : indexes.Length;
            _itemStateText.text = parts + "/" + level.Parts;

            UpdateItemInChest();
            // Wait before the next step: 1s / speed, plus 0.9s / speed when this part completed
            // the item. At speed 1 a completing part waits 1.9s.
            var time = 1f / SpeedAnimations;
            if (haveItemPart && !part.IsDublicated)
            {
                if (_onCompleteItem != null)
                {
                    _onCompleteItem.Invoke();
                }
                time += 0.9f / SpeedAnimations;
            }

            var col = PlayerDataStorage.Collection.GetCollection(part.CollectionId);
            if (!part.IsDublicated && col.IsComplete)
            {
                // Stored as an absolute time so the wait can be shortened by however long the
                // player spent in the dialogs.
                var currentTime = Time.time + time;
                InstanceBase<ChestController>.Instance.SetVisible(false);
                var collectionCompletedDialog = UINavigatorData.GetViewByType<CollectionCompletedDialog>();
                collectionCompletedDialog.CollectionId = part.CollectionId;
                // After the completed-collection dialog, the next-collection dialog opens when the
                // current collection is not yet complete. The remaining wait, possibly negative,
                // then goes to PlayNextItem and the chest is made visible again.
                collectionCompletedDialog.SetClosedAction(v1 =>
                {
                    var nextCollection = PlayerDataStorage.Collection.CurrentCollection;
                    if (nextCollection != null && !nextCollection.IsComplete)
                    {
                        var nextCollectionDialog = UINavigatorData.GetViewByType<NextCollectionDialog>();
                        nextCollectionDialog.SetClosedAction(v2 =>
                        {
                            var timeDelta = currentTime - Time.time;
                            SyrinoLogger.LogWarning($"ChestOpenActivity:: PlayNextItem with time: {timeDelta}");
                            PlayNextItem(timeDelta);
                            InstanceBase<ChestController>.Instance.SetVisible(true);
                        });
                        NavigationController.Instance.Show(nextCollectionDialog);
                    }
                    else
                    {
                        var timeDelta = currentTime - Time.time;
                        SyrinoLogger.LogWarning($"ChestOpenActivity:: PlayNextItem with time: {timeDelta}");
                        InstanceBase<ChestController>.Instance.SetVisible(true);
                        PlayNextItem(timeDelta);
                    }
                });
                NavigationController.Instance.Show(collectionCompletedDialog);
            }
            else
            {
                PlayNextItem(time);
            }
        }

        private TaskCoroutineArgs<float> _onCanPlayNextItemTask;
        /// <summary>
        /// Continues at once when the wait has run out and the animator is ready; otherwise a
        /// reused coroutine task polls both conditions each frame.
        /// </summary>
        private void PlayNextItem(float timeUnlock)
        {
            if (timeUnlock <= 0 && ItemAnimatorIsReady())
            {
                PlayNextItem();
            }
            else
            {
                if (_onCanPlayNextItemTask == null)
                {
                    _onCanPlayNextItemTask = new TaskCoroutineArgs<float>(OnCanPlayNextItemTaskCorutine);
                }
                _onCanPlayNextItemTask.SetInvokeArg(timeUnlock).Start();
            }
        }

        private IEnumerator OnCanPlayNextItemTaskCorutine(float time)
        {
            // Turns the relative wait into an absolute end time, e.g. 1.9 at Time.time 10 waits
            // until 11.9 and the animator is ready.
            time += Time.time;
            while (Time.time < time || !ItemAnimatorIsReady())
            {
                yield return null;
            }
            PlayNextItem();
        }

        /// <summary>
        /// Ends a part: resets the mask to the start, allows clicks again, and turns on auto-move
        /// if it was requested during the animation. It then replays one queued click.
        /// </summary>
        private void PlayNextItem()
        {
            // The view may have been destroyed while the wait ran; Unity's null check stops the
            // step from touching destroyed objects.
            if (this.Equals(null))
            {
                return;
            }

            if (_onCompleteAddItem != null)
            {
                _onCompleteAddItem.Invoke();
            }
            MaskOfItem.anchoredPosition = StartPoint;
            MaskOfItem.ForceUpdateRectTransforms();
            _isAnimate = false;
            if (_autoMoveToNext)
            {
                _autoMove = true;
                if (_onAutoMoveEnabled != null)
                {
                    _onAutoMoveEnabled.Invoke();
                }
                InstanceBase<ChestController>.Instance.SetSpeed(SpeedAnimations);
                _autoMoveToNext = false;
            }

            if (_autoMove)
            {
                // Auto-move keeps the queue effectively endless, so every finished step clicks
                // again.
                _clickCount = int.MaxValue;
            }
            ValidateClickQueue();
        }

        /// <summary>
        /// Replays one queued click when any are left; with int.MaxValue this keeps clicking until
        /// the last chest closes the view.
        /// </summary>
        private void ValidateClickQueue()
        {
            if (_clickCount == 0)
            {
                return;
            }
            _clickCount--;
            ChestClicked();
        }

        private void OnChestOpened(EventArgs args) =>
            StartCoroutine(OpenNewChestsCoroutine((ChestOpenedEventArgs) args));

        /// <summary>
        /// Waits until the collections manager exists, then stores the result unless it reports an
        /// error. Only the first stored result starts the sequence, because later ones are reached
        /// by _indexChests as the run goes on.
        /// </summary>
        private IEnumerator OpenNewChestsCoroutine(ChestOpenedEventArgs e)
        {
            while (!InstanceBase<ItemsCollectionsManager>.IsInitialized)
            {
                yield return null;
            }
            
            var chestModel = new Chests.OpenedChestModel(e.ChestId, e.ChestAlias, e.ItemParts);
            if (!e.HasError)
            {
                _items.Add(chestModel);
            }
            // A sequence is already running, so this result only needs to be in the list.
            if (_items.Count > 1)
            {
                yield break;
            }
            _indexItem = -1;
            _indexChests = 0;
            _isAnimate = false;
            if (InstanceBase<ChestController>.IsInitialized)
            {
                // The first callback lets a finished chest step release _isAnimate and replay
                // queued clicks; the second is OpenNextItem, called when a part should appear.
                InstanceBase<ChestController>.Instance.SetCallbacks(
                    () =>
                {
                    _isAnimate = false;
                    ValidateClickQueue();
                }, OpenNextItem);
                InstanceBase<ChestController>.Instance.SetActive(true);
            }
            else
            {
                Debug.Log($"ChestOpenActivity:: Not found ChestController");
            }

            var collection = GetFirstCollection(chestModel);
            // The lock block reflects the first collection in the chest that the player has in
            // their profile; while it shows, the collection item is made transparent and
            // NextItemChange reports no change.
            _lockBlock.SetActive(collection != null && collection.IsLocked);
            if (_lockBlock.activeSelf && collection != null)
            {
                _lockMessage.text = InstanceBase<ItemsCollectionsManager>.Instance.CollectionsInfo[collection.Name].ConditionMessage;
                var canvasCollections = CollectionItemRect.GetComponent<CanvasGroup>();
                canvasCollections.alpha = 0;
            }
            // Clicking is only enabled here, so Escape and clicks do nothing until the first
            // result has arrived; the first click is made automatically.
            _canClick = true;
            ChestClicked();
        }

        /// <summary>
        /// Returns the profile collection of the first part whose collection the player has, or
        /// null when there is no collection data, no parts or no match.
        /// </summary>
        private ProfileCollection GetFirstCollection(OpenedChestModel chest)
        {
            var userCollections = PlayerDataStorage.Collection;
            if (userCollections == null || chest.Items == null)
            {
                return null;
            }
            foreach (var partItem in chest.Items)
            {
                var col = userCollections.GetCollection(partItem.CollectionId);
                if (col != null)
                {
                    return col;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes "received X of Y" for the current chest, clamping the -1 not-yet-opened index to
        /// 0; it does nothing once every chest has been played.
        /// </summary>
        private void UpdateItemInChest()
        {
            if (_items.Count == _indexChests)
            {
                return;
            }
            _itemsInChestText.text = String.Format(ResourcesService.Translate("CHEST_OPEN_GET_ITEMS_TEXT"), Math.Max(_indexItem, 0), _items[_indexChests].Items.Length);
        }
        
        /// <summary>
        /// While the screen is shown, new chests are counted and sent to be opened at once.
        /// Otherwise they wait in NewChests until Show or LoadData processes them.
        /// </summary>
        private void OnNewChestsAdded(NewChest[] chests)
        {
            SyrinoLogger.Log($"ChestOpenActivity::OnNewChestsAdded");
            if (ViewState == UIView.State.Shown)
            {
                SyrinoLogger.Log($"ChestOpenActivity::OnChestAdded ViewState == State.Shown");
                AddChest(chests);
                NewChests?.AddRange(chests);
            }
            else
            {
                SyrinoLogger.Log($"ChestOpenActivity::OnChestAdded ViewState != State.Shown");
                NewChests ??= new List<NewChest>();
                NewChests.AddRange(chests);
            }
        }

        /// <summary>
        /// For each chest id not seen before: records it, raises its alias badge when one exists,
        /// and asks the multiplayer controller to open it. The result returns through the
        /// OpenChestItems callback.
        /// </summary>
        private void AddChest(ICollection<NewChest> resultChest)
        {
            SyrinoLogger.Log("ChestOpenActivity::AddChest");
            var chestsCount = ChestsCountView;
            foreach (var chest in resultChest)
            {
                if (_chestsType.ContainsKey(chest.Id))
                {
                    continue;
                }
                _chestsType[chest.Id] = chest.Alias;
                if (chestsCount.ContainsKey(chest.Alias))
                {
                    chestsCount[chest.Alias].ChangeChests(1);
                }
                InstanceBase<MultiplayerController>.Instance.OpenChest(chest.Id);
            } 
        }

        /// <summary>
        /// Queues unlimited clicks. When idle it starts auto-move and the next step at once; during
        /// an animation it only sets a flag so PlayNextItem enables auto-move after the current
        /// part.
        /// </summary>
        public void ActiveAutoMove()
        {
            _clickCount = int.MaxValue;
            if (!_isAnimate)
            {
                _autoMove = true;
                if (_onAutoMoveEnabled != null)
                {
                    _onAutoMoveEnabled.Invoke();
                }
                // Passes the auto-move speed on so the chest animations match this view's
                // shortened durations.
                InstanceBase<ChestController>.Instance.SetSpeed(SpeedAnimations);
                ChestClicked();
            }
            else
            {
                _autoMoveToNext = true;
            }
        }
    }
}
