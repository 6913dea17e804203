/*
 * Holds the two item groups the shop scroll reads, the chips list and the chest list, both fixed
 * at construction and read-only afterwards. ShopActivity keeps one static instance, and
 * ShopScrollAdapter reads both lists through its Context.
 */
using Assets.Scripts;
using Assets.Scripts.Config;
using Assets.Scripts.LobbyUI.Shop;
using Assets.Scripts.Logs;
using Assets.Multiplayer.Service;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Views.Lobby.Shop;
using Assets.Scripts.UI.Views.Lobby.Shop.ScrollModels;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Holders;
using UI.Views.Lobby.Shop.ScrollModels;
using UI.Views.Table.Chest;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UI.Views.Lobby.Shop
{
	public class ShopModel
	{
		public ShopModel(ChipsPurchaseItemsModel chipsModel, ChestPurchaseItemsModel chestPurchaseItemsModel)
		{
			this.ChipsPurchaseItemsModel = chipsModel;
			this.ChestPurchaseItemsModel = chestPurchaseItemsModel;
		}

		public readonly ChipsPurchaseItemsModel ChipsPurchaseItemsModel;

		public readonly ChestPurchaseItemsModel ChestPurchaseItemsModel;
	}
}
