/*
 * Feeds the infinite scroll from the shared ShopModel, showing either the chips tab or the chest
 * tab. ItemCount, ElementType, GetHolderType and OnBindViewHolder must agree on one position
 * layout. On the chips tab the last position is the ad holder and the earlier positions are chip
 * packs, listed twice when doubles are on. On the chest tab each position is one chest. ChangeTab
 * switches the layout and reloads the owning scroll.
 */
using System;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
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

namespace UI.Views.Lobby.Shop
{
	public class ShopScrollAdapter : Assets.Scripts.SelsaVel.Zentenex.Modules.InfiniteScroll.ContextScrollAdapter<ShopModel, ElementCategory>
	{
		public ShopScrollAdapter(InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObvjetc, [NotNull] ShopModel context) : base(owner, context, getObvjetc)
		{
		}

		protected override ElementCategory[] AllElementCategories
		{
			get
			{
				return this._elements;
			}
		}

		/// <summary>
		/// Chips example: 4 packs with HaveDouble set and doubles active gives 4 * 2 + 1 = 9
		/// positions, the extra one being the ad holder; with doubles off the count is 5. The
		/// server flag counts as on when its key is missing. Any other tab value yields 0.
		/// </summary>
		public override int ItemCount
		{
			get
			{
				ShopScrollAdapter.TabTypes currenTab = this._currenTab;
				if (currenTab != ShopScrollAdapter.TabTypes.Chips)
				{
					if (currenTab != ShopScrollAdapter.TabTypes.Chest)
					{
						return 0;
					}
					return base.Context.ChestPurchaseItemsModel.Items.Count;
				}
				else
				{
					ChipsPurchaseItemsModel chipsPurchaseItemsModel = base.Context.ChipsPurchaseItemsModel;
					bool doubleActive = true;
					if (InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("DoublePurchasesActive"))
					{
						doubleActive = InstanceBase<ConfigManager>.Instance.ServerConfigs["DoublePurchasesActive"][0].ToBool();
					}
					return chipsPurchaseItemsModel.Items.Count * (chipsPurchaseItemsModel.HaveDouble && doubleActive ? 2 : 1) + 1;
				}
			}
		}

		/// <summary>
		/// Indices into _elements: 4 is the PurchaseNew prefab, 6 the AdShopHolder and 5 the Chest.
		/// These must line up with GetHolderType for the same position, and an unknown tab throws.
		/// </summary>
		public override object ElementType(int position)
		{
			ShopScrollAdapter.TabTypes currenTab = this._currenTab;
			if (currenTab == ShopScrollAdapter.TabTypes.Chips)
			{
				if (position != this.ItemCount - 1)
				{
					return this._elements[4];
				}
				return this._elements[6];
			}
			else
			{
				if (currenTab != ShopScrollAdapter.TabTypes.Chest)
				{
					throw new InvalidOperationException();
				}
				return this._elements[5];
			}
		}

		public override void OnBindViewHolder(ViewHolder viewHolder, int position)
		{
			base.OnBindViewHolder(viewHolder, position);
			// ItemCount is read again here, so the ad-holder position and the double decision
			// match the layout the scroll was built from.
			int itemCount = this.ItemCount;
			ShopScrollAdapter.TabTypes currenTab = this._currenTab;
			if (currenTab != ShopScrollAdapter.TabTypes.Chips)
			{
				if (currenTab != ShopScrollAdapter.TabTypes.Chest)
				{
					return;
				}
				ShopChestView shopChestView = (ShopChestView)viewHolder;
				ChestPurchaseItemsModel chestPurchaseItemsModel = base.Context.ChestPurchaseItemsModel;
				shopChestView.SetData(chestPurchaseItemsModel.Items[position]);
			}
			else if (position == itemCount - 1)
			{
				((AdShopHolder)viewHolder).Init();
			}
			else
			{
				PurchaseHolder purchaseHolder = (PurchaseHolder)viewHolder;
				ChipsPurchaseItemsModel chipsPurchaseItemsModel = base.Context.ChipsPurchaseItemsModel;
				int num = position;
				int count = chipsPurchaseItemsModel.Items.Count;
				bool doubleActive = true;
				if (InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("DoublePurchasesActive"))
				{
					doubleActive = InstanceBase<ConfigManager>.Instance.ServerConfigs["DoublePurchasesActive"][0].ToBool();
				}
				// In the 9-position example, positions 0 to 3 bind packs 0 to 3 as doubles, and
				// positions 4 to 7 bind the same packs again as singles through num % count. With
				// doubles off, every position is below count and the flag alone makes isDouble
				// false.
				bool isDouble = chipsPurchaseItemsModel.HaveDouble && num < count && doubleActive;
				purchaseHolder.SetData(chipsPurchaseItemsModel.Items[num % count], isDouble);
			}
		}

		private void BindTitle(TitleWithTipsHolder title, ShopScrollAdapter.TabTypes tab)
		{
			switch (tab)
			{
			case ShopScrollAdapter.TabTypes.Chips:
				title.SetTitleWithTips(base.Context.ChipsPurchaseItemsModel.Title, null);
				return;
			case ShopScrollAdapter.TabTypes.Chest:
				title.SetTitleWithTips(base.Context.ChestPurchaseItemsModel.Title, null);
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Holder types must match ElementType position by position: PurchaseHolder pairs with
		/// PurchaseNew, AdShopHolder with the last chips position, and ShopChestView with Chest.
		/// </summary>
		public override Type GetHolderType(int position)
		{
			ShopScrollAdapter.TabTypes currenTab = this._currenTab;
			if (currenTab == ShopScrollAdapter.TabTypes.Chips)
			{
				if (position != this.ItemCount - 1)
				{
					return typeof(PurchaseHolder);
				}
				return typeof(AdShopHolder);
			}
			else
			{
				if (currenTab != ShopScrollAdapter.TabTypes.Chest)
				{
					throw new InvalidOperationException();
				}
				return typeof(ShopChestView);
			}
		}

		/// <summary>
		/// The reload is skipped when there is no owner, but the tab still changes for the next
		/// layout.
		/// </summary>
		public void ChangeTab(ShopScrollAdapter.TabTypes tab)
		{
			this._currenTab = tab;
			if (this.Owner != null)
			{
				this.Owner.Reload(false, true, 0f);
			}
		}

		private ShopScrollAdapter.TabTypes _currenTab;

		/// <summary>
		/// Prefab categories addressed by index. ElementType reads indices 4, 5 and 6, so
		/// reordering this array changes which prefab each position gets.
		/// </summary>
		private readonly ElementCategory[] _elements = new ElementCategory[]
		{
			new ElementCategory("shop_holders", "Separator"),
			new ElementCategory("shop_holders", "Title"),
			new ElementCategory("shop_holders", "DoublePurchase"),
			new ElementCategory("shop_holders", "Purchase"),
			new ElementCategory("shop_holders", "PurchaseNew"),
			new ElementCategory("shop_holders", "Chest"),
			new ElementCategory("shop_holders", "AdShopHolder")
		};

		public static class AdapterKeys
		{
			public const string Type = "type";

			public const string ChipsPurchases = "chips";

			public const string TitleHolderText = "title";

			public const string Items = "items";
		}

		public enum TabTypes
		{
			Chips,
			Chest
		}
	}
}
