/*
 * Holds the player's progress in one collection: completion, active and locked flags, and item
 * records by id. AddPart records a piece and marks the item complete when its piece count equals
 * the Parts of the item's level. When an item completes, ValidateComplete checks every defined
 * item. If all are complete, it marks the collection complete, grants its reward items, and moves
 * PlayerDataStorage's current collection to the next one in ItemsCollectionsManager.Collections.
 * Item changes happen under a lock on the Items dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.Chests;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Collections;
using Zentenex.Architecture.BaseClasses;


namespace Collections
{
    public class ProfileCollection
    {
        public ProfileCollection(string name, bool complete, bool isActive, bool isLocked, ProfileCollectionItem[] items)
        {
            Name = name;
            SetFlags(complete, isActive, isLocked);

            // The array is copied into a new dictionary. A repeated id keeps the last record.
            Items = new Dictionary<string, ProfileCollectionItem>();
            foreach (ProfileCollectionItem profileCollectionItem in items)
            {
                Items[profileCollectionItem.Id] = profileCollectionItem;
            }
        }

        public ProfileCollection(string name, bool complete, bool isActive, bool isLocked, Dictionary<string, ProfileCollectionItem> items)
        {
            Name = name;
            SetFlags(complete, isActive, isLocked);

            // Uses the caller's dictionary directly, so both sides see the same entries.
            Items = items;
        }


        public string Name { get; private set; }
        public bool IsComplete { get; private set; }
        public bool IsLocked { get; private set; }
        public bool IsActive { get; private set; }
        public Dictionary<string, ProfileCollectionItem> Items { get; private set; }


        private void SetFlags(bool complete, bool isActive, bool isLock)
        {
            IsComplete = complete;
            IsLocked = isLock;
            IsActive = isActive;
        }


        /// <summary>
        /// A duplicate part is ignored. Completion is checked after every new part, including the
        /// first part of a new item.
        /// </summary>
        public void AddPart(CollectionItem item, int part)
        {
            // ValidateComplete locks the same object again from this thread. Monitor locks are
            // re-entrant, so this does not block.
            lock (Items)
            {
                if (!Items.ContainsKey(item.Key))
                {
                    // A first piece completes the item only when its level needs exactly one part.
                    // A level missing from the table has 0 parts and never matches.
                    var firstPiece = new ProfileCollectionItem(item.Key, new[] {part}, ItemsCollectionsManager.Instance.GetLevelInfo(item.Rank).Parts == 1);
                    Items[item.Key] = firstPiece;
                    if (firstPiece.IsComplete && !IsComplete)
                        ValidateComplete();
                }
                else
                {
                    ProfileCollectionItem profileCollectionItem = Items[item.Key];
                    int[] openedPieces = profileCollectionItem.OpenedPieces;

                    if (openedPieces.Contains(part))
                        return;

                    // Builds a longer copy and replaces the record instead of changing the old
                    // pieces array.
                    var newPieceIds = new int[openedPieces.Length + 1];

                    Array.Copy(openedPieces, newPieceIds, openedPieces.Length);
                    newPieceIds[openedPieces.Length] = part;

                    // Completion compares counts only. Example: with Parts 3, opened [0, 2] plus
                    // part 1 gives length 3, so the item is complete.
                    var newPieces = new ProfileCollectionItem(item.Key, newPieceIds, ItemsCollectionsManager.Instance.GetLevelInfo(item.Rank).Parts == newPieceIds.Length);

                    Items[item.Key] = newPieces;
                    if (newPieces.IsComplete && !IsComplete)
                        ValidateComplete();
                }
            }
        }

        /// <summary>
        /// Returns at the first defined item that has no record or is incomplete. Reward items are
        /// not required. A collection absent from the definitions never completes here.
        /// </summary>
        private void ValidateComplete()
        {
            ItemsCollectionsManager itemsCollectionsManager = ItemsCollectionsManager.Instance;
            Dictionary<string, Collection> currentCollectionsInfo = itemsCollectionsManager.CollectionsInfo;

            if (!currentCollectionsInfo.ContainsKey(Name))
                return;

            lock (Items)
            {
                Collection currentCollections = currentCollectionsInfo[Name];
                CollectionItem[] collectionsItems = currentCollections.ItemsArray;

                foreach (CollectionItem itemInfo in collectionsItems)
                {
                    if (Items.ContainsKey(itemInfo.Key))
                    {
                        if (Items[itemInfo.Key].IsComplete)
                            continue;
                    }
                    return;
                }

                // Rewards are stored as complete records with no pieces, so the ownership checks
                // in ProfileCollections treat them as owned.
                IsComplete = true;
                foreach (CollectionItem rewardItem in currentCollections.RewardItems)
                {
                    Items[rewardItem.Key] = new ProfileCollectionItem(rewardItem.Key, new int[0], true);
                }

                UpdateCurrentCollection();
            }
        }

        private void UpdateCurrentCollection()
        {
            Collection[] collections = ItemsCollectionsManager.Instance.Collections;
            for (int index = 0; index < collections.Length; index++)
            {
                if (collections[index].Key == Name)
                {
                    // Picks the collection after this one. The index is clamped, so completing the
                    // last one (the base collection) keeps it current. Example: with three
                    // collections, completing index 1 makes index 2 current.
                    PlayerDataStorage.Collection.CurrentCollectionName = collections[Math.Min(index + 1, collections.Length - 1)].Key;

                    ProfileCollection currentCollections = PlayerDataStorage.Collection.GetCollection(PlayerDataStorage.Collection.CurrentCollectionName);
                    // Only an existing progress entry is activated. None is created here.
                    if (currentCollections != null)
                        currentCollections.IsActive = true;

                    break;
                }
            }
        }
    }
}
