/*
 * Shows one shop card. SetData makes the card visible and interactive, fills in the price, chip
 * count and icon, then calls the overridable SetSale. Buy records a purchase-click analytics event
 * and then starts the store purchase for the product from the last SetData.
 */
using Assets.Scripts;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesUI;
using System;
using UI.Views.Lobby.Shop.ScrollModels;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UI.Views.Lobby.Shop
{
    public class PurchaseShopView : MonoBehaviour
    {
        private const string SaleTextTemplate = "+{0}%";

        protected Product _product;
        [SerializeField]
        protected Text _priceTextComponent = null;
        [SerializeField]
        protected Text _chipsComponent = null;
        [SerializeField]
        protected Text _chipsOldComponent = null;
        [SerializeField]
        protected Text _saleText = null;
        [SerializeField]
        protected ResourcesImage _icon = null;
        [SerializeField]
        protected GameObject _chipsOldBlock = null;
        [SerializeField]
        protected GameObject _saleBlock = null;
        [SerializeField]
        protected CanvasGroup _canvasGroup = null;

        public void Buy()
        {
            InstanceBase<AnalyticsManager>.Instance.SendPurchaseEvent(AnalyticsManager.PurchaseEvent.PurchaseClick, _product.definition.id);
            InstanceBase<IAPHelper>.Instance.StartPurchase(_product);
        }

        public void SetData(ChipsPurchaseItemsModel.PurchaseInfo info) {
            Show();

            _product = info.Product;
            _priceTextComponent.text = info.Product.metadata.localizedPriceString;
            _chipsComponent.text = info.ChipsAdd.ToString();

            _icon.UpdateValue(info.Icon);

            SetSale(info.ChipsAdd, info.Sale);
        }

        /// <summary>
        /// A NaN sale hides both blocks. Otherwise the old count reverses the bonus as chips / (1 +
        /// sale), rounded: e.g. 1200 chips at 0.2 show 1000 and "+20%".
        /// </summary>
        protected virtual void SetSale(int chips, double sale)
        {
            if (!double.IsNaN(sale))
            {
                _chipsOldBlock.SetActive(true);
                _saleBlock.SetActive(true);
                _chipsOldComponent.text = Math.Round(chips / (1 + sale)).ToString();
                _saleText.text = string.Format(SaleTextTemplate, Math.Round(sale * 100));
            }
            else
            {
                _chipsOldBlock.SetActive(false);
                _saleBlock.SetActive(false);
            }
        }

        /// <summary>
        /// Hides through the CanvasGroup, so the GameObject stays active while it becomes invisible
        /// and ignores input; Show reverses this.
        /// </summary>
        public void Hide()
        {
            _canvasGroup.alpha = 0;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        }

        private void Show()
        {
            _canvasGroup.alpha = 1;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
        }
    }
}
