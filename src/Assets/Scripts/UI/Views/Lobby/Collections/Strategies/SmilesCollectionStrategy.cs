/*
 * Builds the animated smile collection from the prefabs in the smiles resource category. Each
 * prefab's SmileEmoji component supplies a name and a skin. The skin is mapped to a short suffix
 * to form the collection id, and the model goes into an ordered list and an id index used by the
 * lookup methods. A missing category leaves the collection empty, and a prefab with an unmapped
 * skin is reported and skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using PrefabsManager = Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using UI.CustomComponents;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Strategies {
	internal class SmilesCollectionStrategy : ICollectionStrategy {
		private readonly List<AnimateSmileModel> _items;
		private readonly Dictionary<String, AnimateSmileModel> _itemsFastLinks;

		public SmilesCollectionStrategy() {
			_items = new List<AnimateSmileModel>();
			_itemsFastLinks = new Dictionary<String, AnimateSmileModel>();
		}

		#region ICollectionStrategy implementation

		public void LoadItems() {
			_items.Clear();
			_itemsFastLinks.Clear();
			PrefabsManager.GameObjectCategory category = ResourcesSystem.GetCategory("smiles") as PrefabsManager.GameObjectCategory;
			if (category != null) {
				// Only these five skins are accepted; each value is the suffix used in collection
				// ids.
				var skinRenaming = new Dictionary<String, String> {
					{ "Cat", "cat" },
					{ "Newrussian", "rus" },
					{ "Pirate", "prt" },
					{ "Yellow", "yel" },
					{ "Meme", "meme" },
				};

				foreach (String spriteKey in category.Dictionary.Keys) {
					GameObject prefabGo = category.Dictionary[spriteKey];
					var uiPrefab = prefabGo.GetComponent<SmileEmoji>();
					String skinKay = uiPrefab.Skin;

					// Unmapped skins are written to the local error log and to the remote logger
					// under CollectionError before the prefab is skipped, so it never appears in
					// the collection.
					if (!skinRenaming.TryGetValue(skinKay, out String normalizedSkin)) {
						var errorMessage = $"Messages:: LoadSmiliesError: skinRenaming not found key \"{skinKay}\" in smile {uiPrefab.name}";
						SyrinoLogger.LogError(errorMessage);
						InstanceBase<RemoteLogger>.Instance.LogMessage("CollectionError", errorMessage);
						continue;
					}

					// Example: name Laugh with skin Pirate gives smile_laugh_prt; the lower-casing
					// follows the current culture.
					var itemId = $"smile_{uiPrefab.Name.ToLower(CultureInfo.CurrentCulture)}_{normalizedSkin}";

					var isExists = PlayerDataStorage.Collection.IsItemAvailable(itemId);
					// The first argument joins the upper-cased name and skin with @, e.g.
					// LAUGH@PIRATE, ahead of the raw name, skin, component, resource key and id.
					var model = new AnimateSmileModel(
						$"{uiPrefab.Name.ToUpper(CultureInfo.CurrentCulture)}@{skinKay.ToUpper(CultureInfo.CurrentCulture)}",
						uiPrefab.Name,
						skinKay,
						uiPrefab,
						spriteKey,
						itemId,
						isExists
					);

					_items.Add(model);

					// Two prefabs that yield the same id both stay in the list, but the index
					// keeps the later one.
					_itemsFastLinks[itemId] = model;
				}
			}
		}

		public ICollectionModel[] GetAllItems() {
			return _items.ToArray();
		}

		public ICollectionModel[] GetAllAvailableItems() {
			List<ICollectionModel> items = ListPool<ICollectionModel>.Get();
			foreach (AnimateSmileModel item in _items) {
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
			foreach (AnimateSmileModel item in _items) {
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
			foreach (AnimateSmileModel item in _items) {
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
