/*
 * Dialog that previews the player's current collection, found by the profile's current collection
 * name. Loading sizes the content area, shows a locked overlay with the condition message when the
 * collection is locked, then stacks row holders, three items per row, first for the items and then
 * for the reward items, and places the button under the last row. Holders come from a pool zone
 * kept in a static field and recreated through PoolServices when missing or destroyed. Every
 * holder taken is recorded in _holders and handed back to the pool when the dialog is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders;
using Collections;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Lobby.Collections.Holders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Dialogs
{
    public sealed class NextCollectionDialog: BlankDialog
    {
        /// <summary>
        /// Resource category shared by both row prefabs in _elementCategories.
        /// </summary>
        private const string CategoryHolders = "collections_holders";

        /// <summary>
        /// Static, so all instances of this dialog share one pool zone.
        /// </summary>
        private static PoolZone _pool;

        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private CanvasGroup _isGlassCanvasGroup;
        [SerializeField]
        private RectTransform _content;
        [SerializeField]
        private GameObject _lockedBlock;
        [SerializeField]
        private Text _lockedCondition;
        [SerializeField]
        private RectTransform _btnRectTransform;
        [SerializeField]
        private float _btnSpace;
        /// <summary>
        /// _space is the gap placed above each row, _minGlassHight the smallest content height, and
        /// _padding the base height GetSize starts from.
        /// </summary>
        [SerializeField]
        private float _space = 50f, _rewardSpace = 40f, _minGlassHight = 930f, _padding = 40f;
        

        private readonly List<ViewHolder> _holders = new List<ViewHolder>();

        /// <summary>
        /// Returns null when PoolServices is not initialized or its instance compares equal to
        /// null; ReturnToPool does nothing with a null pool.
        /// </summary>
        private static PoolZone Pool
        {
            get
            {
                if (_pool != null && !_pool.IsDestroy)
                    return _pool;
                
                if (!InstanceBase<PoolServices>.IsInitialized || InstanceBase<PoolServices>.Instance.Equals(null))
                    return null;
                
                return _pool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("CollectionScreen");
            }
        }

        /// <summary>
        /// Index 0 is the item row prefab and index 1 the reward row prefab, both in the
        /// collections_holders category.
        /// </summary>
        private readonly ElementCategory[] _elementCategories = new ElementCategory[]
        {
            new ElementCategory(CategoryHolders, "ColletionRow"),
            new ElementCategory(CategoryHolders, "RewardCollections"),
        };

        /// <summary>
        /// Hands every holder taken during loading back to the pool zone.
        /// </summary>
        private void OnDestroy()
        {
            ReturnToPool(Pool);
        }

        protected override IEnumerator LoadData()
        {
            InstanceBase<ItemsCollectionsManager>.Execute(()=> 
            {
                var collectionsInfo = InstanceBase<ItemsCollectionsManager>.Instance.CollectionsInfo;
                var profileCollection = PlayerDataStorage.Collection.CurrentCollection;
                if (!collectionsInfo.ContainsKey(profileCollection.Name))
                {
                    string msg = $"{nameof(NextCollectionDialog)}::SetDataError: Not found collection by id: {profileCollection.Name}";
                    SyrinoLogger.LogError(msg);
                    if (InstanceBase<RemoteLogger>.IsCompleteItilialize)
                    {
                        InstanceBase<RemoteLogger>.Instance.LogMessage("exception", msg);
                    }
                    
                    Close();
                    return;
                }

                var collection = collectionsInfo[profileCollection.Name];
                _title.text = ResourcesService.Translate("COLLECTION_NEXT_TITLE");
                
                UpdateSize(collection);
                var isGlass = profileCollection.IsLocked;
                _isGlassCanvasGroup.alpha = isGlass ? 1 : 0;
                _lockedBlock.SetActive(isGlass);
                
                if (isGlass)
                {
                    string conditionMsg = collection.ConditionMessage;
                    _lockedCondition.text = conditionMsg;
                }
                
                RectTransform lastTr = null;
                PoolZone pool = Pool;

                var items = collection.Items.Values.ToArray();
                // Seven items give ceil(7/3) = 3 rows starting at indices 0, 3 and 6.
                for (int i = 0, count = Mathf.CeilToInt(items.Length / 3f); i < count; i++)
                {
                    var holder = GetFreeHolder(pool);
                    // The first row goes under the top of _content, each later one under the
                    // previous row, before lastTr advances.
                    UpdatePostion(holder.rectTransform, lastTr);
                    holder.SetData(collection.Key, items, i * 3, 3);
                    lastTr = holder.rectTransform;
                    _holders.Add(holder);
                }
                var rewards = collection.RewardItems;
                // Reward rows use the same holder type and layout, and pass true as SetData's
                // extra argument.
                for (int i = 0, count = Mathf.CeilToInt(rewards.Length / 3f); i < count; i++)
                {
                    var holder = GetFreeHolder(pool);
                    holder.SetData(collection.Key, rewards, i * 3, 3, true);
                    UpdatePostion(holder.rectTransform, lastTr);
                    _holders.Add(holder);
                    lastTr = holder.rectTransform;
                }

                // With no rows at all, the button keeps its position.
                if (lastTr != null)
                {
                    UpdatePostion(_btnRectTransform, lastTr, _btnSpace);
                }

            });

            yield return null;
        }

        /// <summary>
        /// Takes a pooled CollectionRowHolder and reparents it to _content, or instantiates the row
        /// prefab under _content when the pool has none.
        /// </summary>
        private CollectionRowHolder GetFreeHolder(PoolZone pool)
        {
            var holder = pool.Get(typeof(CollectionRowHolder)) as CollectionRowHolder;
            if (holder == null)
                holder = Object.Instantiate(ResourcesSystem.GetPrefab(_elementCategories[0]), _content, false).GetComponent<CollectionRowHolder>();
            else
                holder.transform.SetParent(_content, false);
            return holder;
        }
        
        private BonusCollectionRowHolder GetFreeRewardHolder(PoolZone pool)
        {
            var holder = pool.Get(typeof(BonusCollectionRowHolder)) as BonusCollectionRowHolder;
            if (holder == null)
                holder = Object.Instantiate(ResourcesSystem.GetPrefab(_elementCategories[1]), _content, false).GetComponent<BonusCollectionRowHolder>();
            else
                holder.transform.SetParent(_content, false);
            return holder;
        }

        /// <summary>
        /// Puts tr's top edge below the bottom of lastTransform, or below the top of _content, by
        /// _space plus the extra space, both scaled by lossyScale.y: with scale 0.01, _space 50 and
        /// space 20 that is 0.5 + 0.2 = 0.7.
        /// </summary>
        private void UpdatePostion(RectTransform tr, RectTransform lastTransform, float space = 0f)
        {
            var scaleY = transform.lossyScale.y;
            var correct = new Vector2(0,_space * scaleY);
            var lastPos = lastTransform != null
                ? lastTransform.GetCorner(TransformHelper.Direction.Bottom) - correct
                : this._content.GetCorner(TransformHelper.Direction.Top) - correct;
            lastPos.y -= (space * transform.lossyScale.y);
            tr.ChangePosition(lastPos, TransformHelper.Direction.Top);
        }
        
        private void UpdateSize(Collection collection)
        {
            var size = GetSize(collection);
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, size);
        }

        /// <summary>
        /// Height is _padding plus (row prefab height + _space) per item row, but at least
        /// _minGlassHight: with defaults, 7 items and a 200-unit row give 40 + 250 * 3 = 790,
        /// raised to 930.
        /// </summary>
        private float GetSize(Collection collection)
        {
            int countRows = Mathf.CeilToInt(collection.Items.Count / 3f);
            float size = _padding;
            if (countRows > 0)
            {
                size += ((ResourcesSystem.GetPrefab(_elementCategories[0]).transform as RectTransform).rect.height + _space) * countRows;
            }
            return Mathf.Max(size, _minGlassHight);
        }

        /// <summary>
        /// Walks _holders backwards, adding each under its CurrentType, then empties the list so a
        /// later call adds nothing.
        /// </summary>
        private void ReturnToPool(PoolZone pool)
        {
            if (pool is null)
                return;

            for (int i = _holders.Count - 1; i >= 0; i--)
            {
                var holder = _holders[i];
                pool.Add(holder.CurrentType, holder);
            }
            _holders.Clear();
        }

        public void OnContinueButtonClicked()
        {
            this.Close();
        }
    }
}
