/*
 * Shows one purchasable chest in the collections screen and runs its purchase. SetData makes the
 * card visible and fills it from a ChestViewModel, using the product's localized price and an icon
 * looked up by IconId in the "shop_icons" category. Buy sends a purchase-click analytics event,
 * subscribes to IAPHelper.ProductBought and starts the purchase. The matching purchase event
 * unsubscribes the handler and hides the current navigation view. Hide turns the card invisible
 * and stops it taking input.
 */
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using Zentenex.Architecture.BaseClasses;
using UI.Views.Lobby.Collections.Holders;
using Assets.Scripts.LobbyUI.Shop;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Holders
{
    public class ChestView : MonoBehaviour
    {
        private const string ChestCategory = "shop_icons";

        private const string HelpHeader = "Title";
        private const string HelpText = "Text";

        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private TextMeshProUGUI _description;
        [SerializeField]
        private TextMeshProUGUI _price;

        private Product _product;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        public void SetData(ChestViewModel model)
        {
            _canvasGroup.alpha = 1;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;

            _product = model.Product;
            _price.text = _product.metadata.localizedPriceString;
            _title.text = model.Title;
            _description.text = model.Description;
            // The as cast leaves the icon empty instead of throwing when the resource is not a
            // sprite.
            _icon.sprite = ResourcesSystem.GetObject(new ElementCategory(ChestCategory, model.IconId)) as Sprite;
        }

        public void Buy()
        {
            InstanceBase<AnalyticsManager>.Instance.SendPurchaseEvent(AnalyticsManager.PurchaseEvent.PurchaseClick, _product.definition.id);
            IAPHelper iAPHelper = InstanceBase<IAPHelper>.Instance;
            // Handler removes itself on the ProductBought event for this chest's product.
            iAPHelper.ProductBought -= OnChestBought;
            // Removing before adding keeps one subscription per view, even if the player presses
            // Buy again.
            iAPHelper.ProductBought += OnChestBought;
            iAPHelper.StartPurchase(_product);
        }

        void OnChestBought(Product product)
        {
            // Purchase events for other products are ignored and leave the handler attached.
            if (product == null || _product == null || product.definition.id != _product.definition.id)
                return;
            InstanceBase<IAPHelper>.Instance.ProductBought -= OnChestBought;
            UINavigator.Core.NavigationController.Instance.Hide(UINavigator.Core.NavigationController.Instance.CurrentView.MapName);
        }

        public void ShowHelp()
        {
            // The header is passed as a plain key, while the body is translated here before it is
            // set on the dialog's LongTextView.
            ShowViewHandler.ShowContentDialog<LongTextView>("HelpDialog", HelpHeader, (contentDialog, go) =>
            {
                var longText = go.GetComponent<LongTextView>();
                longText.Text = ResourcesService.Translate(HelpText);
            });
        }

        public void Hide()
        {
            _canvasGroup.alpha = 0;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        }
    }
}
