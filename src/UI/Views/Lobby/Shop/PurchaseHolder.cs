/*
 * Fills a scrolling shop row from a PurchaseInfo and starts the store purchase for it on Buy.
 * SetData sets the price, the icon, the optional discount block and the chip count. When isDouble
 * is set it doubles the chips and forces the double label. Buy relies on the info stored by the
 * most recent SetData.
 */
using Extensions;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesUI;
using System;
using UI.Helper;
using UI.Views.Lobby.Shop.ScrollModels;
using UnityEngine;

namespace UI.Views.Lobby.Shop
{
    public class PurchaseHolder : ViewHolder
    {
        private const string ChipsKey = "chips";
        private const string DefaultChipsPackIconId = "chipspack1";

        [NonSerialized]
        private ChipsPurchaseItemsModel.PurchaseInfo _info;

        [Header("Price")]
        [SerializeField]
        private TMPro.TextMeshProUGUI _price = null;
        [SerializeField]
        private TMPro.TextMeshProUGUI _priceProfit = null;
        [SerializeField]
        private TMPro.TextMeshProUGUI _priceWithoutDiscount = null;
        [SerializeField]
        private GameObject _priceProfitBlock = null;

        [Header("Chips")]
        [SerializeField]
        private TMPro.TextMeshProUGUI _chips = null;
        [SerializeField]
        private TMPro.TextMeshProUGUI _chipsWithoutDiscount = null;
        [SerializeField]
        private GameObject _chipsWithoutDiscountBlock = null;

        [Header("Other")]
        [SerializeField]
        private ResourcesImage _icon = null;
        [SerializeField]
        private GradientColor _gradientColor = null;
        [SerializeField]
        private CustomEventHelper _lables = null;

        public void SetData(ChipsPurchaseItemsModel.PurchaseInfo info, bool isDouble) {
            _info = info;
            _price.text = IAPHelper.PriceByMask(info.Product.metadata.localizedPrice);

            _icon.UpdateValue(info.Icon);
            // Falls back to the default pack icon when the configured icon resolved to no sprite
            // and the product id contains "chips".
            if (_icon.sprite == null && info.Product.definition.id.Contains(ChipsKey))
            {
                _icon.UpdateValue(DefaultChipsPackIconId);
            }

            // Here the sale is applied to the price, not to the chip count.
            SetSale(info.Product.metadata.localizedPrice, info.Sale);

            _chipsWithoutDiscountBlock.SetActive(isDouble);
            var chipsAdd = info.ChipsAdd;
            if (isDouble)
            {
                _chipsWithoutDiscount.text = chipsAdd.ToString("N0", IAPHelper.PriceFormat);
                // Double mode shows the base amount as the crossed-out value and twice it as the
                // new one, e.g. 5000 becomes 10000.
                chipsAdd *= 2;
            }
            _chips.text = chipsAdd.ToString("N0", IAPHelper.PriceFormat);
            _lables.CallCustomEvent((isDouble ? ChipsPurchaseItemsModel.Labels.DoubleLabel : info.Label).ToString());
        }

        private void SetSale(decimal price, double sale)
        {

            // A NaN sale hides the profit block. Otherwise the full price is price × (1 + sale):
            // e.g. 4.00 at a sale of 0.25 gives 5.00 and a saving of 1.00, shown under a fixed
            // size-28 heading line.
            _priceProfitBlock.SetActive(!double.IsNaN(sale));
            if (_priceProfitBlock.activeSelf)
            {
                var priceWithoutDisc = price * (decimal)(1 + sale);
                _priceWithoutDiscount.text = IAPHelper.PriceByMask(priceWithoutDisc);
                _priceProfit.text = "<size=28>Экономия!</size>\n" + IAPHelper.PriceByMask(priceWithoutDisc - price);
            }
        }

        /// <summary>
        /// Uses the product from the last SetData; before any SetData the stored info is default
        /// and its Product is null.
        /// </summary>
        public void Buy() {
            InstanceBase<IAPHelper>.Instance.StartPurchase(_info.Product);
        }
    }
}
