/*
 * Builds the list of chat phrases shown in the collection: three built-in action messages,
 * followed by every item typed text found in the reward items and regular items of each collection
 * known to ItemsCollectionsManager. Only the collection items are indexed by key, so lookups by
 * collection id, MakeItemAvailable and IsItemExistsByCollectionId pass over the built-in messages,
 * while GetAllItems, the name lookups and UpdateAllItemsAvailability cover them too. LoadItems
 * clears both stores first, so calling it again rebuilds the list instead of appending to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Collections;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using static Assets.Scripts.UI.Views.Table.Activity.SmaileActivity.TextMessageModel;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Strategies {
	internal class PhrasesCollectionStrategy : ICollectionStrategy {
		private readonly List<TextMessageModel> _items;
		private readonly Dictionary<String, TextMessageModel> _itemsFastLinks;

		public PhrasesCollectionStrategy() {
			_items = new List<TextMessageModel>();
			_itemsFastLinks = new Dictionary<String, TextMessageModel>();
		}

		#region ICollectionStrategy implementation

		public void LoadItems() {
			_items.Clear();
			_itemsFastLinks.Clear();
			LoadTextMessages();
		}

		private void LoadTextMessages() {
			_items.AddRange(
				new[] {
					new TextMessageModel("TAKEALL", Position.Top, false, TypeMessage.Action, new Color(0.78039f, 0.9451f, 1f)),
					new TextMessageModel("PASS_1", Position.Top, false, TypeMessage.Action, new Color(1f, 0.949f, 0.662745f)),
					new TextMessageModel("PASS_2", Position.Top, false, TypeMessage.Action),
				}
			);
			foreach (Collection collection in ItemsCollectionsManager.Instance.CollectionsInfo.Values) {
				LoadTextItems(collection.RewardItems);
				LoadTextItems(collection.ItemsArray);
			}
		}

		private void LoadTextItems(ICollection<CollectionItem> items) {
			foreach (CollectionItem item in items) {
				if (item.Type != "text") {
					continue;
				}

				var isExists = PlayerDataStorage.Collection.IsItemAvailable(item.Key);
				// The model is built from the upper-cased key while CollectionItemId and the index
				// keep the key's own case, e.g. key hi gives HI with id hi.
				var model = new TextMessageModel(item.Key.ToUpper(), Position.Bottom, isExists, TypeMessage.TextSmilie) {CollectionItemId = item.Key};
				_items.Add(model);

				// A key repeated across collections adds a model each time, but the index keeps
				// only the last one.
				_itemsFastLinks[item.Key] = model;
			}
		}

		public ICollectionModel[] GetAllItems() {
			return _items.ToArray();
		}

		public ICollectionModel[] GetAllAvailableItems() {
			List<ICollectionModel> items = ListPool<ICollectionModel>.Get();
			foreach (TextMessageModel item in _items) {
				if (item.IsAvailable) {
					items.Add(item);
				}
			}

			// The filter reads the cached IsAvailable, so it reflects the last load or refresh
			// rather than live player data.
			return ListPool<ICollectionModel>.ToArrayAndRelease(items);
		}

		public void MakeItemAvailable(String itemId) {
			if (_itemsFastLinks.ContainsKey(itemId)) {
				_itemsFastLinks[itemId].UpdateAvailability();
			}
		}

		public void UpdateAllItemsAvailability() {
			foreach (TextMessageModel item in _items) {
				item.UpdateAvailability();
			}
		}

		public ICollectionModel GetItemByCollectionId(String itemId) {
			if (_itemsFastLinks.ContainsKey(itemId)) {
				return _itemsFastLinks[itemId];
			}

			return null;
		}

		public ICollectionModel GetItemByName(String itemName) {
			foreach (TextMessageModel item in _items) {
				if (item.Name == itemName) {
					return item;
				}
			}

			return null;
		}

		public bool IsItemExistsByCollectionId(String itemId) {
			return _itemsFastLinks.ContainsKey(itemId);
		}

		public bool IsItemExistsByName(String itemName) {
			return _items.Any(model => model.Name == itemName);
		}

		#endregion
	}
}
