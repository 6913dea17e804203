/*
 * Builds the collection definitions from ConfigManager's server configs when Init runs. It
 * produces a Collections array in CollectionOrder with the base collection last, CollectionsInfo
 * by name, a map from item id to collection, and a per-level parts table. It then registers a
 * server callback and polls for the player's collection progress every few seconds until a
 * response arrives. The response fills PlayerDataStorage.Collection and refreshes item
 * availability. The lookups return null or default values until Init has loaded the config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Collections;
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Chests;
using Zentenex.Architecture.BaseClasses;
using Newtonsoft.Json.Linq;
using UnityEngine;
using JTokenExtensions = Assets.Multiplayer.Service.JTokenExtensions;


namespace Collections
{
    public class ItemsCollectionsManager : InstanceBase<ItemsCollectionsManager>
    {
        /// <summary>
        /// Name of the base collection. It is always stored after the ordered collections, and the
        /// player's profile receives it as complete.
        /// </summary>
        public const string DefaultItemsCollections = "baseCollection";

        /// <summary>
        /// Seconds to wait between repeated progress requests.
        /// </summary>
        private readonly int _newRequestTimeout = 3;

        /// <summary>
        /// Maps an item id to its index in _collections. Items and reward items of ordered
        /// collections are added, but base collection items are not.
        /// </summary>
        private Dictionary<string, int> _collectionLinks;
        /// <summary>
        /// Collection names in CollectionOrder order. Indexes stored in _collectionLinks point into
        /// this list.
        /// </summary>
        private List<string> _collections;
        private ItemLevelInfo[] _itemLevelInfos;
        private bool _isProfileCollectionsInfoReceived;
        private WaitForSeconds _waiter;


        public Dictionary<string, Collection> CollectionsInfo { get; private set; }
        public Collection[] Collections { get; private set; }


        /// <summary>
        /// When the table is unloaded or the level is past its end, returns an ItemLevelInfo with
        /// zero parts and zero compensation. Example: with three entries, level 2 returns the last
        /// entry and level 3 returns the zeroed value.
        /// </summary>
        public ItemLevelInfo GetLevelInfo(int level)
        {
            if (_itemLevelInfos == null || level >= _itemLevelInfos.Length)
                return new ItemLevelInfo();
            return _itemLevelInfos[level];
        }

        /// <summary>
        /// Null before the config is loaded, for unknown ids, and for base collection items, which
        /// never enter the link map.
        /// </summary>
        public string GetCollectionId(string itemId)
        {
            return (_collectionLinks == null || !_collectionLinks.ContainsKey(itemId)) ? null : _collections[_collectionLinks[itemId]];
        }

        public override void Init()
        {
            base.Init();

            // Created once and yielded on every polling iteration.
            _waiter = new WaitForSeconds(_newRequestTimeout);

            // Must exist before InitializeCollections, which adds the definitions into it.
            CollectionsInfo = new Dictionary<string, Collection>();
            InitializeCollections();

            MultiplayerModel.Execute(() =>
            {
                // OnDestroy removes this handler under the same message name.
                MultiplayerModel.Instance.AddCallback("GetProfileCollectionsInfo", OnGetProfileCollections, false);
            });

            StartCoroutine(GetProfileCollectionsInfo());
        }

        /// <summary>
        /// Sends a request, waits the timeout, and repeats until OnGetProfileCollections sets the
        /// flag. A reply that arrives during a wait stops the loop at its next check.
        /// </summary>
        private IEnumerator GetProfileCollectionsInfo()
        {
            _isProfileCollectionsInfoReceived = false;
            while (!_isProfileCollectionsInfoReceived)
            {
                MultiplayerController.Execute(MultiplayerController.Instance.GetProfileCollectionsInfo);
                yield return _waiter;
            }
        }


        private void OnDestroy()
        {
            // The callback is removed only while MultiplayerController reports that it is
            // initialized.
            if (MultiplayerController.IsInitialized)
                MultiplayerModel.Instance.RemoveCallback("GetProfileCollectionsInfo", OnGetProfileCollections);
        }


        private void OnGetProfileCollections(EventArgs eventArgs)
        {
            // Setting the flag first ends the polling loop at its next check.
            _isProfileCollectionsInfoReceived = true;

            var args = (GetProfileCollectionsInfoEventArgs) eventArgs;
            ProfileCollectionsInfo collectionsInfo = args.CollectionsInfo;

            PlayerDataStorage.Collection.CurrentCollectionName = collectionsInfo.CurrentCollections;
            // SetUserCollections clears the stored progress, so the base collection is added after
            // it. The base collection is added as complete and active, so its items count as
            // owned.
            PlayerDataStorage.Collection.SetUserCollections(collectionsInfo.Collections);

            PlayerDataStorage.Collection.AddUserCollections(new ProfileCollection(DefaultItemsCollections, true, true, false, new ProfileCollectionItem[0]));

            // Runs after all progress is stored, so availability is computed from the full data.
            CollectionsFacade.UpdateAllItemsAvailability();
        }

        private void SetCollections(JArray collections)
        {
            // The link map is reset on each call. The name list is created only when it is still
            // null.
            if (_collectionLinks == null)
                _collectionLinks = new Dictionary<string, int>();
            else
                _collectionLinks.Clear();

            if (_collections == null)
                _collections = new List<string>(collections.Count);

            for (int index = 0; index < collections.Count; index++)
            {
                _collections.Add((string) collections[index]);
            }
        }

        private void InitializeCollections()
        {
            Dictionary<string, JArray> config = ConfigManager.Instance.ServerConfigs;
            JArray itemLevels = config.ContainsKey("ItemLevels") ? config["ItemLevels"] : null;

            // Reads the first element of the "ItemLevels" array as a list of objects with "parts"
            // and "compensation". A missing key leaves an empty table, so every GetLevelInfo call
            // returns zeros.
            _itemLevelInfos = itemLevels != null
                                  ? config["ItemLevels"][0]
                                     .Select(info => new ItemLevelInfo(JTokenExtensions.ToInt(info["parts"]), JTokenExtensions.ToInt(info["compensation"])))
                                     .ToArray()
                                  : new ItemLevelInfo[0];

            // Without either key, nothing more is built: Collections stays null and
            // CollectionsInfo stays empty, including no base collection.
            if (!config.ContainsKey("CollectionsInfo") || !config.ContainsKey("CollectionOrder"))
                return;

            var collectionOrder = (JArray) config["CollectionOrder"][0];
            SetCollections(collectionOrder);

            var collections = (JObject) config["CollectionsInfo"][0];

            var collectionList = new List<JProperty>(collections.Properties());

            // Reorders the config properties so they follow CollectionOrder. Each time the
            // expected name is found it is swapped into its order position and the search goes on
            // from the next position; e.g. order [b,a] on properties [a,b] ends as [b,a].
            int collectionIndex = 0;
            // An empty CollectionOrder makes this index throw ArgumentOutOfRangeException.
            string currentConstCollectionName = _collections[collectionIndex];
            for (int index = 0, count = collectionList.Count; index < count; index++)
            {
                JProperty jProperty = collectionList[index];
                if (jProperty.Name == currentConstCollectionName)
                {
                    collectionList[index] = collectionList[collectionIndex];
                    collectionList[collectionIndex] = jProperty;
                    index = collectionIndex;

                    if (_collections.Count == ++collectionIndex)
                        break;

                    currentConstCollectionName = _collections[collectionIndex];
                }
            }

            // One slot per ordered collection, plus one for the base collection at the end.
            Collections = new Collection[_collections.Count + 1];

            collectionIndex = 0;
            // Properties are taken by position after the reordering. The index matches the
            // CollectionOrder position when every ordered name exists in the config.
            int collectionListCount = Math.Min(_collections.Count, collectionList.Count);
            for (int index = 0; index < collectionListCount; index++)
            {
                JProperty collection = collectionList[index];
                var items = (JObject) collection.Value["items"];

                var collectionItems = new Dictionary<string, CollectionItem>(items.Count);

                foreach (KeyValuePair<string, JToken> item in items)
                {
                    JToken value = item.Value;

                    // Stars default to 1 when absent. "level" and "type" are read without a
                    // fallback.
                    int stars = value["stars"] != null ? JTokenExtensions.ToInt(value["stars"]) : 1;

                    var collectionItem = new CollectionItem(item.Key, JTokenExtensions.ToInt(value["level"]), value["type"].ToString(), stars);
                    collectionItems.Add(item.Key, collectionItem);

                    // If an item id appears in more than one collection, the later collection's
                    // index overwrites the link.
                    _collectionLinks[collectionItem.Key] = collectionIndex;
                }

                // "additionalItems" become the collection's reward items, with level defaulting to
                // 0 and stars to 1. They are linked to the collection like regular items.
                var additionalItemsToken = collection.Value["additionalItems"] as JObject;

                CollectionItem[] additionalItems;
                if (additionalItemsToken == null)
                    additionalItems = new CollectionItem[0];
                else
                {
                    additionalItems = new CollectionItem[additionalItemsToken.Count];

                    int itemIndex = 0;
                    foreach (KeyValuePair<string, JToken> item in additionalItemsToken)
                    {
                        JToken value = item.Value;
                        int level = value["level"] != null ? JTokenExtensions.ToInt(value["level"]) : 0;
                        int stars = value["stars"] != null ? JTokenExtensions.ToInt(value["stars"]) : 1;

                        _collectionLinks[item.Key] = collectionIndex;
                        additionalItems[itemIndex++] = new CollectionItem(item.Key, level, value["type"].ToString(), stars);
                    }
                }

                string title = collection.Value["title"] != null ? collection.Value["title"].ToString() : string.Empty;
                // The default "true" has no ">=" clause, so its ConditionMessage is empty.
                string condition = collection.Value["condition"] != null ? collection.Value["condition"].ToString() : "true";

                var collectionInfo = new Collection(collection.Name, title, condition, collectionItems, additionalItems);
                // The index advances only here. The base collection therefore lands right after
                // the last built collection, and if fewer collections were built than ordered, the
                // trailing slots keep default values.
                Collections[collectionIndex++] = collectionInfo;
                CollectionsInfo.Add(collection.Name, collectionInfo);
            }

            // "BaseCollection" is read here with no key check. Its items get level 0 and are not
            // entered into the link map.
            Dictionary<string, CollectionItem> defaultItemsCollection = GetDefaultCollections((JObject) config["BaseCollection"][0]);
            var defaultCollectionInfo = new Collection(DefaultItemsCollections, DefaultItemsCollections, "true", defaultItemsCollection, new CollectionItem[0]);
            Collections[collectionIndex] = defaultCollectionInfo;
            CollectionsInfo.Add(DefaultItemsCollections, defaultCollectionInfo);

            CollectionsFacade.UpdateAllItems();
        }

        private Dictionary<string, CollectionItem> GetDefaultCollections(JObject collection)
        {
            var defItems = new Dictionary<string, CollectionItem>(collection.Count);
            // Items are taken from the object's "items" property. A repeated key overwrites the
            // earlier entry.
            foreach (KeyValuePair<string, JToken> item in (JObject) collection["items"])
            {
                JToken value = item.Value;
                int stars = value["stars"] != null ? JTokenExtensions.ToInt(value["stars"]) : 1;
                defItems[item.Key] = new CollectionItem(item.Key, 0, value["type"].ToString(), stars);
            }

            return defItems;
        }

        /// <summary>
        /// Searches only the regular items, not the reward items. A miss returns a default
        /// CollectionItem with a null Key and zero values.
        /// </summary>
        public CollectionItem TryGetItem(string partCollectionId, string partItemId)
        {
            if (CollectionsInfo.ContainsKey(partCollectionId))
            {
                Collection collection = CollectionsInfo[partCollectionId];
                if (collection.Items.ContainsKey(partItemId))
                {
                    return collection.Items[partItemId];
                }
            }

            return new CollectionItem();
        }

        /// <summary>
        /// With isNotRewardsItems true, only regular items count. With false, reward items count as
        /// well.
        /// </summary>
        public bool HaveItem(string collectionId, string itemId, bool isNotRewardsItems)
        {
            if (CollectionsInfo.ContainsKey(collectionId))
            {
                Collection collection = CollectionsInfo[collectionId];
                if (isNotRewardsItems)
                    return collection.Items.ContainsKey(itemId);

                return collection.ContainsKey(itemId);
            }

            return false;
        }

        public bool HaveItem(string itemId)
        {
            // Uses the link map, so base collection items give false.
            return _collectionLinks.ContainsKey(itemId);
        }
    }
}
