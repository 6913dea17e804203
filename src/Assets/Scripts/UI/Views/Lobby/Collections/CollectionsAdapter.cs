/*
 * Flattens a list of collections into the rows of one infinite scroll. UpdateData turns each
 * collection into a run of Link entries (title, spacer, item rows of three, reward row, screen
 * overlay, optional donate chest). It also stores the summed height of that run so the overlay can
 * cover it. The scroll base class then asks ItemCount, ElementType, GetHolderType and
 * OnBindViewHolder for each flat position, and each answer is read from _links. ToActiveCollection
 * maps a collection to its first flat position and moves the content there. DataSet and _links
 * must stay in step, so every data change goes through UpdateData.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders;
using Collections;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Lobby.Collections.Holders;
using UI.Views.Lobby.Ladder.Holders;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.UI.Views.Lobby.Collections
{
    public sealed class CollectionsAdapter : ScrollAdapter<Collection, ElementCategory>
    {
        private const string CategoryHolders = "collections_holders";

        private readonly string _tipsText;

        #region Enum

        /// <summary>
        /// Each value's ordinal indexes _elementCategories directly, so the order here must match
        /// that array.
        /// </summary>
        private enum LinkTypes
        {
            Title,
            Row,
            RewardRow,
            Chest,
            Screen,
            Space,
        }

        #endregion

        #region StructLink

        /// <summary>
        /// One scroll position: what kind of row it is, which DataSet entry it belongs to, and for
        /// item rows which row of three it is.
        /// </summary>
        private struct Link
        {
            public readonly LinkTypes Type;
            public readonly int CollectionIndex;
            public readonly int Index;

            public Link(LinkTypes type, int collection, int index)
            {
                Type = type;
                CollectionIndex = collection;
                Index = index;
            }
        }

        #endregion

        /// <summary>
        /// _links holds one entry per scroll position; _sizes holds one overlay height per
        /// collection, indexed like DataSet.
        /// </summary>
        private readonly List<Link> _links = new List<Link>();
        private readonly List<float> _sizes = new List<float>();

        #region OverrideField

        private readonly ElementCategory[] _elementCategories = {
            new ElementCategory(CategoryHolders, "CollectionsTitleWithTips"),
            new ElementCategory(CategoryHolders, "ColletionRow"),
            new ElementCategory(CategoryHolders, "RewardCollections"),
            new ElementCategory(CategoryHolders, "DonateChest"),
            new ElementCategory(CategoryHolders, "CollectionScreenBox"),
            new ElementCategory(CategoryHolders, "Space"),
        };

        #endregion

        public CollectionsAdapter(InfiniteScrollRect owner, [NotNull]Func<ElementCategory, GameObject> getObvjetc, [NotNull]ICollection<Collection> data, string tipsText)
            : base(owner, getObvjetc, data)
        {
            _tipsText = tipsText;
            UpdateData();
        }

        /// <summary>
        /// Copies the given items into DataSet, so the caller may clear its own list afterwards.
        /// </summary>
        public void UpdateData(ICollection<Collection> data)
        {
            DataSet.Clear();
            DataSet.AddRange(data);
            UpdateData();
        }

        /// <summary>
        /// Each height starts at one spacer and adds spacing plus height for every item row and for
        /// the reward row. For example, 7 items give 3 rows: space + 3 × (spacing + row) + spacing
        /// + reward. The title, screen and chest rows add no height. Sizes are measured from
        /// template holders along the scroll's move axis.
        /// </summary>
        private void UpdateData()
        {
            _sizes.Clear();
            _links.Clear();

            var profileCollection = PlayerDataStorage.Collection.CurrentCollection;

            // A completed current collection is treated as no current collection, so it never gets
            // a chest row.
            if (profileCollection != null && profileCollection.IsComplete)
                profileCollection = null;

            int collection = 0;
            var axis = Owner.MoveAxis;
            var spaceHolder = GetBaseViewHolder(_elementCategories[(int)LinkTypes.Space]);
            var spaceSize = spaceHolder.GetSize(null, spaceHolder.rectTransform, axis);
            var rowHolder = GetBaseViewHolder(_elementCategories[(int)LinkTypes.Row]);
            var rowSize = rowHolder.GetSize(null, rowHolder.rectTransform, axis);
            var rewardRowHolder = GetBaseViewHolder(_elementCategories[(int)LinkTypes.RewardRow]);
            var rewardRowSize = rewardRowHolder.GetSize(null, rewardRowHolder.rectTransform, axis);
            var spacing = Owner.LayoutGroup.spacing;

            foreach (var item in DataSet)
            {
                float size = spaceSize;
                _links.Add(new Link(LinkTypes.Title, collection, 0));
                // Spacer links carry collection index 0; binding still reads DataSet[0], which
                // exists whenever any link exists.
                _links.Add(new Link(LinkTypes.Space, 0, 0));

                // Rounds up so a partial last row is still shown: 4 items give 2 rows.
                for (int i = 0; i < Mathf.CeilToInt(item.ItemsArray.Length / 3f); i++)
                {
                    _links.Add(new Link(LinkTypes.Row, collection, i));
                    size += spacing + rowSize;
                }

                _links.Add(new Link(LinkTypes.RewardRow, collection, 0));
                size += spacing + rewardRowSize;

                _links.Add(new Link(LinkTypes.Screen, collection, 0));

                // The chest row is added only when IAP is initialized, has at least one chest
                // product, and this collection is the profile's current, unfinished one.
                if (InstanceBase<IAPHelper>.IsCompleteItilialize && InstanceBase<IAPHelper>.Instance.ChestInCollection.Length > 0 && profileCollection != null && profileCollection.Name == item.Key)
                    _links.Add(new Link(LinkTypes.Chest, collection, 0));

                _sizes.Add(size);
                collection++;
            }
        }

        #region Overrides

        public override int ItemCount
        {
            get
            {
                return _links.Count;
            }
        }

        /// <summary>
        /// Only screen overlays get a value: the height of their collection, and a flag. The flag
        /// is true unless the collection is complete, or is active and unlocked. A collection
        /// missing from the profile counts as locked. Every other row type gets null.
        /// </summary>
        public override object GetValue(int position)
        {
            var link = _links[position];
            switch (link.Type)
            {
                case LinkTypes.Screen:
                    var currentProfileCollection = PlayerDataStorage.Collection.GetCollection(DataSet[link.CollectionIndex].Key);
                    var isCompleteCollection = currentProfileCollection != null && currentProfileCollection.IsComplete;
                    var isCurrentProfileCollection = currentProfileCollection != null && currentProfileCollection.IsActive;
                    var currentCollectionIsLocked = currentProfileCollection != null && currentProfileCollection.IsLocked;

                    return new CollectionScreenBoxHolder.SettingSize(_sizes[link.CollectionIndex], !isCompleteCollection && (currentCollectionIsLocked || !isCurrentProfileCollection));
            }
            return null;
        }

        protected override ElementCategory[] AllElementCategories
        {
            get
            {
                return _elementCategories;
            }
        }

        public override object ElementType(int position)
        {
            switch (_links[position].Type)
            {
                case LinkTypes.Title:
                    return _elementCategories[(int)LinkTypes.Title];

                case LinkTypes.Row:
                    return _elementCategories[(int)LinkTypes.Row];

                case LinkTypes.RewardRow:
                    return _elementCategories[(int)LinkTypes.RewardRow];

                case LinkTypes.Chest:
                    return _elementCategories[(int)LinkTypes.Chest];

                case LinkTypes.Screen:
                    return _elementCategories[(int)LinkTypes.Screen];

                case LinkTypes.Space:
                    return _elementCategories[(int)LinkTypes.Space];

                default:
                    // Reached only if a LinkTypes value is added without a category here.
                    throw new NotImplementedException();
            }
        }

        public override Type GetHolderType(int position)
        {
            switch (_links[position].Type)
            {
                case LinkTypes.Title:
                    return typeof(CollectionsTitleWithTipsHolder);

                case LinkTypes.Row:
                    return typeof(CollectionRowHolder);

                case LinkTypes.RewardRow:
                    return typeof(BonusCollectionRowHolder);

                case LinkTypes.Chest:
                    return typeof(DonateChestRowHolder);

                case LinkTypes.Screen:
                    return typeof(CollectionScreenBoxHolder);

                case LinkTypes.Space:
                    return typeof(SpaceHolder);
                default:
                    throw new NotImplementedException();
            }
        }

        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            base.OnBindViewHolder(viewHolder, position);
            var link = _links[position];
            // item is looked up for every row type, including spacers and chests, so
            // CollectionIndex must always be a valid DataSet index.
            var item = DataSet[link.CollectionIndex];
            switch(link.Type)
            {
                case LinkTypes.Title:
                    var title = (CollectionsTitleWithTipsHolder)viewHolder;
                    title.SetTitleWithTips(item.Title, _tipsText);
                    var currentProfileCollection = PlayerDataStorage.Collection.GetCollection(DataSet[link.CollectionIndex].Key);
                    title.SetCompleteStatus(currentProfileCollection != null && currentProfileCollection.IsComplete);
                    break;
                case LinkTypes.Row:
                    var row = (CollectionRowHolder)viewHolder;
                    // Row i shows items from i*3 onward, at most three per row.
                    row.SetData(item.Key, item.ItemsArray, link.Index * 3, 3, false);
                    break;
                case LinkTypes.RewardRow:
                    var bonus = (BonusCollectionRowHolder)viewHolder;
                    bonus.SetData(item.RewardItems);
                    break;
                case LinkTypes.Chest:
                    if (InstanceBase<IAPHelper>.IsCompleteItilialize)
                    {
                        var donateChestRow = (DonateChestRowHolder)viewHolder;
                        donateChestRow.SetData(InstanceBase<IAPHelper>.Instance.ChestInCollection);
                    }
                    break;
                case LinkTypes.Screen:
                    var fakeScreenBox = (CollectionScreenBoxHolder)viewHolder;
                    var size = _sizes[link.CollectionIndex];
                    fakeScreenBox.SetData(size, ref item);
                    // Moving the overlay to the last sibling makes Unity UI draw it on top of the
                    // rows it covers.
                    viewHolder.rectTransform.SetAsLastSibling();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Walks collections from last to first, keeping the latest unfinished index seen. At the
        /// first completed collection it targets the collection just after it, or that collection
        /// itself if it is the last one. It then turns that collection index into the position of
        /// its first link. Example with four collections where 0 and 1 are complete: j=3 and j=2
        /// set indx to 3 and 2, then j=1 converts 2 into the position of collection 2's title. If
        /// nothing is complete, indx ends as 0, which is position 0.
        /// </summary>
        public void ToActiveCollection()
        {
            int indx = 0;
            for (int j = DataSet.Count - 1; j >= 0; j--)
            {
                var profileCollection = PlayerDataStorage.Collection.GetCollection(DataSet[j].Key);

                if (profileCollection != null && profileCollection.IsComplete)
                {
                    if (indx == 0)
                    {
                        indx = j;
                    }

                    for (int k = 0; k < _links.Count; k++)
                    {
                        if (_links[k].CollectionIndex == indx)
                        {
                            indx = k;
                            break;
                        }
                    }

                    break;
                }
                else
                {
                    indx = j;
                }
            }

            // Only the move axis of the content position changes, and velocity is reset so the
            // scroll does not keep drifting past the target.
            float position = Owner.GetContentPositionAt(indx);

            var pos = Owner.Content.RectTransform.position;
            pos[Owner.MoveAxis] = position;
            Owner.Content.RectTransform.position = pos;
            Owner.ResetVelocity();
        }
    }
}
