/*
 * Keeps the player's progress in each collection, keyed by collection name. It answers ownership
 * questions by combining that progress with the definitions in
 * ItemsCollectionsManager.Instance.CollectionsInfo. SetUserCollections replaces all progress.
 * AddUserCollections merges into it. AddPartToItem records item pieces, creates a collection's
 * progress entry on demand, and then calls CollectionsFacade.MakeItemAvailable.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Views.Chests;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Collections;
using Zentenex.Architecture.BaseClasses;


namespace Assets.Scripts.Collections
{
    public class ProfileCollections
    {
        /// <summary>
        /// Keyed by ProfileCollection.Name. An entry with a name already present replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<string, ProfileCollection> _collections = new Dictionary<string, ProfileCollection>();


        public string CurrentCollectionName { get; set; }


        public ProfileCollection CurrentCollection
        {
            // Null when CurrentCollectionName is null or has no progress entry.
            get { return GetCollection(CurrentCollectionName); }
        }

        public void SetUserCollections(ProfileCollection[] items)
        {
            // Clears first, so anything added earlier through AddUserCollections must be added
            // again afterwards.
            _collections.Clear();
            foreach (ProfileCollection collection in items)
            {
                _collections[collection.Name] = collection;
            }
        }

        public void AddUserCollections(params ProfileCollection[] items)
        {
            foreach (ProfileCollection collection in items)
            {
                _collections[collection.Name] = collection;
            }
        }

        /// <summary>
        /// Builds the list of owned items. For a completed collection it returns every item plus
        /// its reward items. Otherwise it returns only the items whose progress is complete and
        /// which exist in the definition. Collections missing from the definitions are skipped.
        /// </summary>
        public ICollection<CollectionItem> GetAllItems()
        {
            ItemsCollectionsManager manager = ItemsCollectionsManager.Instance;
            var resultItems = new List<CollectionItem>();

            foreach (ProfileCollection profileInfo in _collections.Values)
            {
                if (!manager.CollectionsInfo.ContainsKey(profileInfo.Name))
                    continue;

                Collection collection = manager.CollectionsInfo[profileInfo.Name];
                if (profileInfo.IsComplete)
                {
                    foreach (CollectionItem item in collection.ItemsArray.Concat(collection.RewardItems))
                    {
                        resultItems.Add(item);
                    }
                }
                else
                {
                    foreach (ProfileCollectionItem profileItem in profileInfo.Items.Values)
                    {
                        if (!profileItem.IsComplete || !collection.Items.ContainsKey(profileItem.Id))
                            continue;

                        resultItems.Add(collection.Items[profileItem.Id]);
                    }
                }
            }

            return resultItems;
        }

        /// <summary>
        /// Resolves the item's collection through the manager's link map. A completed collection
        /// with no record for the item yields a complete record with no pieces. Every other miss
        /// yields a ProfileCollectionItem made with no arguments.
        /// </summary>
        private ProfileCollectionItem GetItem(string id)
        {
            ItemsCollectionsManager manager = ItemsCollectionsManager.Instance;

            string collectionId = manager.GetCollectionId(id);
            if (collectionId == null)
                return new ProfileCollectionItem();

            if (_collections.ContainsKey(collectionId))
            {
                ProfileCollection profileCollection = _collections[collectionId];

                if (profileCollection.Items.ContainsKey(id))
                {
                    return profileCollection.Items[id];
                }
                else if (profileCollection.IsComplete)
                {
                    return new ProfileCollectionItem(id, new int[0], true);
                }
            }

            return new ProfileCollectionItem();
        }

        /// <summary>
        /// Returns whether the item is complete and passes out its opened pieces. A completed
        /// collection gives true with an empty array. An unknown collection or item gives false
        /// with an empty array.
        /// </summary>
        public bool GetHaveItemPart(string idCollections, string idItem, out int[] count)
        {
            if (!_collections.ContainsKey(idCollections))
            {
                count = new int[0];
                return false;
            }

            ProfileCollection profileCollection = _collections[idCollections];

            if (profileCollection.IsComplete)
            {
                count = new int[0];
                return true;
            }

            if (profileCollection.Items.ContainsKey(idItem))
            {
                ProfileCollectionItem item = profileCollection.Items[idItem];
                count = item.OpenedPieces;
                return item.IsComplete;
            }

            count = new int[0];
            return false;
        }


        /// <summary>
        /// Looks the definition up with TryGetItem, which searches only the collection's regular
        /// items, not its reward items.
        /// </summary>
        public void AddPartToItem(string itemId, int part)
        {
            ItemsCollectionsManager manager = ItemsCollectionsManager.Instance;

            string collectionId = manager.GetCollectionId(itemId);
            if (collectionId == null)
                return;

            CollectionItem collectionInfo = manager.TryGetItem(collectionId, itemId);
            AddPartToItem(collectionInfo, part, collectionId);
        }

        /// <summary>
        /// Passing collectionId saves a second lookup. A collection with no progress yet gets a new
        /// entry that is not complete, is active and is not locked, before the part is added.
        /// </summary>
        public void AddPartToItem(CollectionItem item, int part, string collectionId = null)
        {
            string itemId = item.Key;

            if (collectionId == null)
                collectionId = ItemsCollectionsManager.Instance.GetCollectionId(itemId);

            if (collectionId == null)
                return;

            if (!_collections.ContainsKey(collectionId))
                _collections[collectionId] = new ProfileCollection(collectionId, false, true, false, new ProfileCollectionItem[0]);

            ProfileCollection profileCollection = _collections[collectionId];
            profileCollection.AddPart(item, part);

            CollectionsFacade.MakeItemAvailable(itemId);
        }

        /// <summary>
        /// Encoded result: 0 for an unknown collection or item, -1 when the collection or the item
        /// is complete, and otherwise the number of opened pieces. For example, two opened pieces
        /// of an unfinished item give 2.
        /// </summary>
        public int GetCountItemPart(string idCollections, string idItem)
        {
            if (!_collections.ContainsKey(idCollections))
                return 0;

            ProfileCollection profileCollection = _collections[idCollections];

            if (profileCollection.IsComplete)
                return -1;

            if (profileCollection.Items.ContainsKey(idItem))
            {
                ProfileCollectionItem profileCollectionItem = profileCollection.Items[idItem];

                return profileCollectionItem.IsComplete ? -1 : profileCollectionItem.OpenedPieces.Length;
            }

            return 0;
        }


        public ProfileCollection GetCollection(string id)
        {
            // The null check comes first because Dictionary.ContainsKey throws
            // ArgumentNullException on a null key.
            if (id == null || !_collections.ContainsKey(id))
                return null;
            return _collections[id];
        }

        /// <summary>
        /// The first match in dictionary order decides. A completed collection that defines the id
        /// (as an item or a reward) gives true. Otherwise the first progress record with that id
        /// returns its IsComplete flag, even if a later collection would say true.
        /// </summary>
        public bool IsItemAvailable(string id)
        {
            Dictionary<string, Collection> collectionsInfo = ItemsCollectionsManager.Instance.CollectionsInfo;
            foreach (ProfileCollection profileCollection in _collections.Values)
            {
                if (!collectionsInfo.ContainsKey(profileCollection.Name))
                    continue;

                Collection collectionInfo = collectionsInfo[profileCollection.Name];

                if (profileCollection.IsComplete && collectionInfo.ContainsKey(id))
                    return true;
                foreach (ProfileCollectionItem item in profileCollection.Items.Values)
                {
                    if (item.Id == id)
                        return item.IsComplete;
                }
            }
            return false;
        }
    }
}
