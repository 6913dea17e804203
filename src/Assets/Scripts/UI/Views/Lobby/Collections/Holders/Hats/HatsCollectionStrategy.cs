/*
 * Builds the hat collection from the keys of the hats_sprites resource category and answers
 * queries about it. Each key becomes a HatModel whose collection id is the lower-cased key and
 * whose name is the key as stored. Models are kept in load order in a list and indexed by id in a
 * dictionary. LoadItems must run before any lookup, and availability flags stay as loaded until
 * MakeItemAvailable or UpdateAllItemsAvailability refreshes them from player data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders.Hats;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using PrefabsManager = Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Holders.Hats {
	class HatModel : ICollectionModel {
		public HatModel(String collectionItemId, String name, bool isAvailable) {
			IsAvailable = isAvailable;
			CollectionItemId = collectionItemId;
			Name = name;
		}

		public String Name { get; private set; }
		public String CollectionItemId { get; private set; }
		public Boolean IsAvailable { get; private set; }

		public Boolean UpdateAvailability() {
			// An empty id short-circuits to false without touching IsAvailable; otherwise the flag
			// is overwritten with the stored state and also returned.
			return !String.IsNullOrEmpty(CollectionItemId) && (IsAvailable = PlayerDataStorage.Collection.IsItemAvailable(CollectionItemId));
		}
	}
}

namespace Assets.Scripts.UI.Views.Lobby.Collections.Strategies {
	class HatsCollectionStrategy : ICollectionStrategy {
		private readonly List<HatModel> _items;
		private readonly Dictionary<String, HatModel> _itemsFastLinks;

		public HatsCollectionStrategy() {
			_items = new List<HatModel>();
			_itemsFastLinks = new Dictionary<string, HatModel>();
		}

		#region ICollectionStrategy implementation

		public void LoadItems() {
			_items.Clear();
			_itemsFastLinks.Clear();
			PrefabsManager.CategoryBase category = ResourcesSystem.Instance.GetCategoryAnyway("hats_sprites");
			foreach (String key in category.Keys) {
				// At load the stored key is queried as is, while later refreshes query the
				// lower-cased id, e.g. key Crown is checked as Crown here and as crown afterwards.
				var isExists = PlayerDataStorage.Collection.IsItemAvailable(key);

				var model = new HatModel(key.ToLower(), key, isExists);
				_items.Add(model);

				// Id lookups therefore expect lower-case ids; a repeated key keeps both models in
				// the list, but the index points at the last one.
				_itemsFastLinks[model.CollectionItemId] = model;
			}
		}

		public ICollectionModel[] GetAllItems() {
			return _items.ToArray();
		}

		public ICollectionModel[] GetAllAvailableItems() {
			List<ICollectionModel> items = ListPool<ICollectionModel>.Get();
			foreach (HatModel item in _items) {
				if (item.IsAvailable) {
					items.Add(item);
				}
			}

			return ListPool<ICollectionModel>.ToArrayAndRelease(items);
		}

		public void MakeItemAvailable(String itemId) {
			if (_itemsFastLinks.ContainsKey(itemId)) {
				_itemsFastLinks[itemId].UpdateAvailability();
			}
		}

		public void UpdateAllItemsAvailability() {
			foreach (HatModel item in _items) {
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
			foreach (HatModel item in _items) {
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
