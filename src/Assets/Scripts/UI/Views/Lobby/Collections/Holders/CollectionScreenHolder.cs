/*
 * Lays out one section of the lobby collection screen: a title, rows of three item views, an
 * optional reward row and an optional donate chest row, stacked over a glass background. GetSize
 * predicts the section height from prefab heights. SetData applies that height first, then sets
 * the lock and availability visuals and places each child below the previous one. Row, reward and
 * chest holders come from a shared static pool. Rows from the previous SetData wait in _rows for
 * reuse, and holders no longer needed are gathered in _dontUsed and returned to the pool at the
 * end of SetData.
 */
using System.Collections.Generic;
using System.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using Collections;
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.PlayerData;
using UI.Views.Chests;
using UI.Views.Holders;
using UI.Views.Lobby.Collections.Holders;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Holders
{
    public class CollectionScreenHolder : ViewHolder
    {
        [SerializeField]
        [HideInInspector]
        private LayoutElement _layoutElement;

        [SerializeField]
        private TitleWithTipsHolder _title;

        [SerializeField]
        private BonusCollectionRowHolder _reward;

        [SerializeField]
        private DonateChestRowHolder _donateChestRow;

        [SerializeField]
        private ColorState _lockedColors;
        [SerializeField]
        private ColorState _notAvaliableColors;
        [SerializeField]
        private ColorState _lockedAndNotAvaliableColors;

        [SerializeField]
        private float _space = 50;

        /// <summary>
        /// Holds the row holders of the last SetData in display order. GetFreeHolder drains it
        /// before asking the pool.
        /// </summary>
        [SerializeField]
        private Queue<CollectionRowHolder> _rows = new Queue<CollectionRowHolder>();

        /// <summary>
        /// Static, so every section shares one pool. The Pool getter recreates it when it has been
        /// destroyed.
        /// </summary>
        private static PoolZone _pool;

        /// <summary>
        /// Holders released during SetData wait here until ReturnToPool hands them back.
        /// </summary>
        private List<ViewHolder> _dontUsed = new List<ViewHolder>();

        private const string CategoryHolders = "collections_holders";

        /// <summary>
        /// Index 0 is the item row prefab, 1 the reward row and 2 the donate chest row. GetSize and
        /// the GetFree methods rely on this order.
        /// </summary>
        private readonly ElementCategory[] _elementCategories = {
            new ElementCategory(CategoryHolders, "ColletionRow"),
            new ElementCategory(CategoryHolders, "RewardCollections"),
            new ElementCategory(CategoryHolders, "DonateChest")
         };

        private static PoolZone Pool
        {
            get
            {
                if (_pool != null && !_pool.IsDestroy)
                    return _pool;
                return _pool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("CollectionScreen", null);
            }
        }

        public override bool IsVariableSize => true;

        [SerializeField]
        private CanvasGroup _isCompleteCanvasGroup;
        [SerializeField]
        private CanvasGroup _isGlassCanvasGroup;
        [SerializeField]
        private GameObject _lockedBlock;
        [SerializeField]
        private Text _lockedCondition;

        [SerializeField]
        private Image _glassBackground;
        [SerializeField]
        private Image _glassBorder;

        [SerializeField]
        private Image[] _glassSeparator;
        [SerializeField]
        private Image _glassSeparatorGlow;
        [SerializeField]
        private Image[] _glassGlares;
        [SerializeField]
        private Image[] _glassGlows;

        [SerializeField]
        private Text _avaliableLabel;

        /// <summary>
        /// Chests show only for the player's current collection. Its profile entry must exist and
        /// be unlocked, and the IAP helper must be initialized with a non-empty chest list.
        /// </summary>
        private bool CanShowDonateChests(Collection collection)
        {
            if (collection.Key != PlayerDataStorage.Collection.CurrentCollectionName)
                return false;

            var profCollection = PlayerDataStorage.Collection.GetCollection(collection.Key);
            return profCollection is not null
                && !profCollection.IsLocked
                && InstanceBase<IAPHelper>.IsInitialized
                && InstanceBase<IAPHelper>.Instance.ChestInCollection is not null
                && InstanceBase<IAPHelper>.Instance.ChestInCollection.Length > 0;
        }

        /// <summary>
        /// Sums the title height, the item rows and the optional chest and reward rows. _space goes
        /// between rows and, when rows exist, before each optional row. For example, 7 items with a
        /// 300-high row prefab and _space 50 add 3*300 + 2*50 = 1000. A null value counts only the
        /// title.
        /// </summary>
        public override float GetSize(object value, RectTransform viewRect, int axis)
        {
            float size = 0;

            if (_title != null)
                size += (_title).rectTransform.rect.height;

            if (value is not null)
            {
                var col = (Collection)value;

                // Three items per row, rounded up. 0 items give no rows and no row spacing.
                var rows = Mathf.CeilToInt(col.Items.Count / 3f);

                if (rows > 0)
                {
                    size += ((RectTransform)ResourcesSystem.GetPrefab(_elementCategories[0]).transform).rect.height * rows;
                    size += _space * (rows - 1);
                }

                if (CanShowDonateChests(col))
                {
                    if (rows > 0)
                        size += _space;

                    // The extra 10 matches the 10 that SetData leaves under the chest row in the
                    // background's bottom offset.
                    size += ((RectTransform)ResourcesSystem.GetPrefab(_elementCategories[2]).transform).rect.height + 10;
                }

                if (col.RewardItems.Length > 0)
                {
                    if (rows > 0)
                        size += _space;

                    size += ((RectTransform)ResourcesSystem.GetPrefab(_elementCategories[1]).transform).rect.height;
                }
            }

            return size;
        }

        /// <summary>
        /// Hands each released holder back under its CurrentType, last added first. Clearing the
        /// list afterwards stops a holder from being pooled twice.
        /// </summary>
        public void ReturnToPool(PoolZone pool)
        {
            for (int i = _dontUsed.Count - 1; i >= 0; i--)
            {
                var holder = _dontUsed[i];
                pool.Add(holder.CurrentType, holder);
            }
            _dontUsed.Clear();
        }

        /// <summary>
        /// Reuses rows from the previous SetData in order, and only goes to the pool once they run
        /// out.
        /// </summary>
        private CollectionRowHolder GetFreeHolder(PoolZone pool)
        {
            if (_rows.Count > 0)
                return _rows.Dequeue();

            return GetViewHolder<CollectionRowHolder>(pool, _elementCategories[0]);
        }
        private BonusCollectionRowHolder GetFreeRewardHolder(PoolZone pool)
        {
            return GetViewHolder<BonusCollectionRowHolder>(pool, _elementCategories[1]);
        }
        private DonateChestRowHolder GetFreeDonateChestRow(PoolZone pool)
        {
            return GetViewHolder<DonateChestRowHolder>(pool, _elementCategories[2]);
        }

        /// <summary>
        /// Takes a pooled holder of the requested type and re-parents it here. When the pool has
        /// none, it instantiates the category's prefab as a child. worldPositionStays false keeps
        /// the holder's local layout values.
        /// </summary>
        private TViewHolder GetViewHolder<TViewHolder>(PoolZone pool, ElementCategory elemntCategory) where TViewHolder : ViewHolder
        {
            TViewHolder holder = pool.Get(typeof(TViewHolder)) as TViewHolder;
            if (holder == null)
                holder = Instantiate(ResourcesSystem.GetPrefab(elemntCategory), transform, false).GetComponent<TViewHolder>();
            else
                holder.transform.SetParent(transform, false);

            return holder;
        }

        /// <summary>
        /// Applies GetSize to both the LayoutElement's preferred height and the rect height, so
        /// layout groups and direct rect reads agree.
        /// </summary>
        private void UpdateSize(Collection collection)
        {
            if (_layoutElement == null)
                _layoutElement = GetComponent<LayoutElement>();

            _layoutElement.preferredHeight = GetSize(collection, rectTransform, 1);
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, _layoutElement.preferredHeight);
        }


        public void SetData(Collection collection, string tipText)
        {
            UpdateSize(collection);
            if (_title != null)
                _title.SetTitleWithTips(collection.Title, tipText);

            var profCollection = PlayerDataStorage.Collection.GetCollection(collection.Key);

            bool isCompleted = profCollection is not null && profCollection.IsComplete;
            bool isActive = profCollection is not null && profCollection.IsActive;
            bool isLocked = profCollection is not null && profCollection.IsLocked;

            // The complete overlay is optional. When present, it is fully shown only for completed
            // collections.
            if (_isCompleteCanvasGroup != null)
                _isCompleteCanvasGroup.alpha = isCompleted ? 1 : 0;

            if (isCompleted)
            {
                _isGlassCanvasGroup.alpha = 0;
            }
            else
            {
                _isGlassCanvasGroup.alpha = isLocked || !isActive ? 1 : 0;
                _lockedBlock.SetActive(isLocked);

                if (isLocked)
                {
                    string condition = collection.ConditionMessage;
                    _lockedCondition.text = condition;
                }

                _avaliableLabel.enabled = !isActive;

                if (isLocked && !isActive)
                    SetColors(_lockedAndNotAvaliableColors);
                else if (isLocked)
                    SetColors(_lockedColors);
                else
                    SetColors(_notAvaliableColors);
            }

            var pool = Pool;
            // Each child is placed below lastTransform. Without a title, the first row starts
            // below the glass background's top edge.
            var lastTransform = _title != null ? _title.rectTransform : null;

            var keys = collection.Items.Values.ToArray();
            // Row i shows items i*3 to i*3+2, so 7 items need 3 rows and the last row shows one
            // item.
            var rows = new CollectionRowHolder[Mathf.CeilToInt(keys.Length / 3f)];
            for (int i = 0, count = rows.Length; i < count; i++)
            {
                var holder = GetFreeHolder(pool);
                UpdatePostion(holder.rectTransform, lastTransform);

                holder.SetData(collection.Key, keys, i * 3, 3);
                rows[i] = holder;
                lastTransform = holder.rectTransform;
            }

            // Rows still queued were not reused this time and are released. Going from 4 rows to
            // 2, for example, leaves 2 here.
            while (_rows.Count > 0)
            {
                _dontUsed.Add(_rows.Dequeue());
            }

            // Refills the queue with this call's rows in display order, ready for the next
            // SetData.
            foreach (var holder in rows)
            {
                _rows.Enqueue(holder);
            }

            var reward = collection.RewardItems;
            if (reward.Length > 0)
            {
                // The reward row is kept across calls and fetched only when missing. With no
                // rewards, the else branch releases it.
                if (_reward == null) _reward = GetFreeRewardHolder(pool);
                _reward.SetData(reward);
                UpdatePostion(_reward.rectTransform, lastTransform);
                lastTransform = _reward.rectTransform;
            }
            else
            {
                if (_reward != null)
                {
                    _dontUsed.Add(_reward);
                    _reward = null;
                }
            }

            var bg = _glassBackground.rectTransform;

            if (CanShowDonateChests(collection))
            {
                if (_donateChestRow == null) _donateChestRow = GetFreeDonateChestRow(pool);

                _donateChestRow.SetData(InstanceBase<IAPHelper>.Instance.ChestInCollection);
                var rt = _donateChestRow.rectTransform;
                // The -60 offset pulls the chest row up. With the default _space of 50, its top
                // ends 10 scaled units above the previous element's bottom.
                UpdatePostion(rt, lastTransform, -60);

                // The glass background's top sits 200 below its top anchor. Its bottom is lifted
                // by the chest row height plus 10, so the background ends above the chest area.
                // Without chests, the lift is just 10.
                SetRectOffset(bg, 1, -200f, rt.rect.height + 10f);
            }
            else
            {
                if (_donateChestRow != null)
                {
                    _dontUsed.Add(_donateChestRow);
                    _donateChestRow = null;
                }

                SetRectOffset(bg, 1, -200f, 10f);
            }

            // Released holders go back to the pool only after every reuse decision in this call
            // has been made.
            ReturnToPool(pool);
        }

        /// <summary>
        /// Passes the state on to each current row, so rows run their own SetActive, which hides
        /// their item views on deactivation.
        /// </summary>
        internal override void SetActive(bool value)
        {
            base.SetActive(value);
            if (_rows is not null)
            {
                foreach (var item in _rows)
                    item.SetActive(value);
            }
        }

        /// <summary>
        /// Writes one axis of a RectTransform's edge offsets: bottom into offsetMin and top into
        /// offsetMax, leaving the other axis unchanged. With axis 1, a top of -200 puts the top
        /// edge 200 below its anchor, and a bottom of 10 puts the lower edge 10 above its anchor.
        /// </summary>
        public static void SetRectOffset(RectTransform trs, int axis, float top, float bottom)
        {
            Vector2 offset = trs.offsetMin;
            offset[axis] = bottom;
            trs.offsetMin = offset;

            offset = trs.offsetMax;
            offset[axis] = top;
            trs.offsetMax = offset;
        }

        /// <summary>
        /// Applies one ColorState to every glass image and to the availability label. Empty arrays
        /// are simply skipped.
        /// </summary>
        private void SetColors(ColorState state)
        {
            var list = _glassGlares;
            foreach (var glown in list)
                glown.color = state.Glare;

            list = _glassSeparator;
            foreach (var separ in list)
                separ.color = state.Separator;

            list = _glassGlows;
            foreach (var separ in list)
                separ.color = state.Glow;

            _avaliableLabel.color = state.AvaliableLabel;
            _glassBackground.color = state.Fon;
            _glassBorder.color = state.Border;
            _glassSeparatorGlow.color = state.SeparatorGlow;
        }

        /// <summary>
        /// Finds where the next child's top goes: the previous element's bottom corner, or the
        /// glass background's top corner for the first child, moved down by _space. The gap is
        /// multiplied by lossyScale.y to keep it in proportion under scaling. A non-zero space
        /// widens the gap, or narrows it when negative.
        /// </summary>
        private void UpdatePostion(RectTransform tr, RectTransform lastTransform, float space = 0)
        {
            var pos = lastTransform != null ?
                lastTransform.GetCorner(TransformHelper.Direction.Bottom) - Vector2.up * _space * transform.lossyScale.y :
                _glassBackground.rectTransform.GetCorner(TransformHelper.Direction.Top) - Vector2.up * _space * transform.lossyScale.y;
            if (!Mathf.Approximately(space, 0))
                pos -= Vector2.up * transform.lossyScale.y * space;
            tr.ChangePosition(pos, TransformHelper.Direction.Top);
        }

        /// <summary>
        /// One color set for the glass overlay, chosen in SetData from the lock and active state.
        /// CollectionScreenBoxHolder uses the same type.
        /// </summary>
        [System.Serializable]
        public struct ColorState
        {
            public Color Fon;
            public Color Border;
            public Color AvaliableLabel;
            public Color Glare;
            public Color Glow;
            public Color Separator;
            public Color SeparatorGlow;
        }
    }
}
