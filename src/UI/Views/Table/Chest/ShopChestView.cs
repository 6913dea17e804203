/*
 * Shows one chest offer in the shop scroll and starts its purchase. SetData fills the labels,
 * icon, gradient and icon state from a ChestData and keeps it, so that Buy and OnChestBought can
 * compare store product ids against it. When the purchase helper reports this chest as bought, the
 * view hides the current navigation view. The help block is toggled through a visibility
 * controller created on first use.
 */
using Assets.Scripts;
using Assets.Scripts.LobbyUI.Shop;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using TMPro;
using UI.Extensions.UIAnimateEffects.Effects;
using UI.Helper;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UI.Views.Table.Chest
{
	public class ShopChestView : ViewHolder
	{
		public void SetData(ChestData data)
		{
			this._data = data;
			this._priceLabel.text = data.Product.metadata.localizedPriceString;
			this._titleLabel.text = ResourcesService.Translate("SHOP_CHEST_TITLE_" + data.Id);
			// The count label is the translated prefix followed directly by the parts count, with
			// no space between them, while the description puts a space between the count and its
			// text.
			this._countLabel.text = string.Format("{0}{1}", ResourcesService.Translate("SHOP_CHEST_ITEMS_COUNT_PREFIX"), data.PartsCount);
			this._desctiprionLabel.text = string.Format("{0} {1}", data.PartsCount, data.Description);
			this._shopIconImage.sprite = data.Sprite;
			this._gradient.C1 = data.GradientColor;
			// The icon state is chosen by the same chest key that selects the title translation.
			this._iconState.SetActiveState(data.Id);
		}

		public void Buy()
		{
			AnalyticsManager.Instance.SendPurchaseEvent(AnalyticsManager.PurchaseEvent.PurchaseClick, this._data.Product.definition.id, null);
			IAPHelper instance = IAPHelper.Instance;
			// The subscription is replaced on every Buy tap, so it is held once, and removed when
			// this chest's purchase completes.
			instance.ProductBought -= this.OnChestBought;
			instance.ProductBought += this.OnChestBought;
			instance.StartPurchase(this._data.Product);
		}

		private void OnChestBought(Product obj)
		{
			// A completed purchase of another product is ignored; this chest's purchase removes
			// the handler, if the helper has started, and closes the current view.
			if (obj == null || obj.definition.id != this._data.Product.definition.id)
			{
				return;
			}
			if (IAPHelper.IsInitialized)
			{
				IAPHelper.Instance.ProductBought -= this.OnChestBought;
			}
			if (NavigationController.IsInitialized)
			{
				NavigationController.Instance.Hide(NavigationController.Instance.CurrentView.MapName, null);
			}
		}

		/// <summary>
		/// The controller is created on the first call and reused afterwards, so successive taps
		/// alternate between showing and hiding the help block.
		/// </summary>
		public void ShowHelp()
		{
			if (this._visibleController == null)
			{
				this._visibleController = VisibleController.Create(this._helpBlock, 0.3f, true, null);
			}
			this._visibleController.Toogle();
		}

		private const string PartsCountPrefixLocKey = "SHOP_CHEST_ITEMS_COUNT_PREFIX";

		[SerializeField]
		private TextMeshProUGUI _priceLabel;

		[SerializeField]
		private TextMeshProUGUI _titleLabel;

		[SerializeField]
		private TextMeshProUGUI _countLabel;

		[SerializeField]
		private TextMeshProUGUI _desctiprionLabel;

		[SerializeField]
		private Image _shopIconImage;

		[SerializeField]
		private GradientColor _gradient;

		[SerializeField]
		private TransformStates _iconState;

		private ChestData _data;

		[SerializeField]
		private RectTransform _helpBlock;

		private global::UI.Extensions.UIAnimateEffects.Effects.VisibleController _visibleController;
	}
}
