/*
 * Fills a chip-pack purchase card from a store product, comparing it with a reference first
 * product to show old and new chip counts and a sale percentage. SetProduct hands the product to
 * the model view, loads the pack sprite and reads chip counts from IAPHelper. It then picks a
 * first-buy (doubled) layout or a normal layout, depending on whether the double purchase has been
 * used. Bound properties push text and sprite values to the named child components. Click forwards
 * to the model view before raising OnClickAction.
 */
using System;
using UnityEngine;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.BaseClasses;
using UnityEngine.Purchasing;
using Assets.Scripts.Logs;
using Assets.Scripts.UI.ModelViews.Lobby.IAP;
using System.Globalization;
using UnityEngine.UI;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Architecture.MVVM.Attributes;
using ByteSheep.Events;
using Assets.Scripts;

namespace Assets.Scripts.UI.Views.Lobby.IAP
{
    class PurchaseView : View<PurchaseModelView>
    {
        private const string SaleTextTemplate = "+{0}%";

        [SerializeField]
        private RectTransform _arrowImageTransform;
        [SerializeField]
        private RectTransform _oldChipsCountTransform;
        [SerializeField]
        private RectTransform _chipsCountTransform;
        [SerializeField]
        private string _productKey;
        [SerializeField]
        private float _offsetChipsIfSale;
        [SerializeField]
        private AdvancedEvent _fistBuyVariant;
        [SerializeField]
        private AdvancedEvent _normalBuyVariant;

        /// <summary>
        /// Optional callback run after the model view has been asked to buy; it may be left null.
        /// </summary>
        public Action OnClickAction;

        /// <summary>
        /// Each bound property stores its value through the base View, and setting it updates the
        /// named child component's property.
        /// </summary>
        [BindProperty(typeof(Image), "ChipsPackImage", "sprite")]
        public Sprite ChipsPack
        {
            get
            {
                return GetPropertyValue(() => ChipsPack);
            }
            set
            {
                OnPropertyChanged(() => ChipsPack, value);
            }
        }
        [BindProperty(typeof(Text), "SaleText", "text")]
        protected string SaleText
        {
            get
            {
                return GetPropertyValue(() => SaleText);
            }
            set
            {
                OnPropertyChanged(() => SaleText, value);
            }
        }
        [BindProperty(typeof(Text), "PriceText", "text")]
        protected string Price
        {
            get
            {
                return GetPropertyValue(() => Price);
            }
            set
            {
                OnPropertyChanged(() => Price, value);
            }
        }
        [BindProperty(typeof(Text), "ChipsCountText", "text")]
        protected string ChipsCount
        {
            get
            {
                return GetPropertyValue(() => ChipsCount);
            }
            set
            {
                OnPropertyChanged(() => ChipsCount, value);
            }
        }
        [BindProperty(typeof(Text), "OldChipsCountText", "text")]
        protected string OldChipsCount
        {
            get
            {
                return GetPropertyValue(() => OldChipsCount);
            }
            set
            {
                OnPropertyChanged(() => OldChipsCount, value);
            }
        }

        [BindAction(typeof(Button), typeof(UnityEngine.Events.UnityAction), "BuyButton", "onClick")]
        public virtual void Click()
        {
            modelView.BuyProduct();
            if (OnClickAction != null)
            {
                OnClickAction();
            }
        }

        /// <summary>
        /// If the product's id is missing from the chip-count map, only the model view and the
        /// sprite are updated and all texts keep their previous values.
        /// </summary>
        public void SetProduct(Product product, Product firstProduct)
        {
            modelView.SetProduct(product);
            // The sprite key is the last dot-separated segment of the store id, e.g. an id of
            // a.b.pack5 loads "pack5" from the chips_pack_sprites category.
            var productIdArray = product.definition.id.Split('.');
            var id = productIdArray[productIdArray.Length- 1];
            ChipsPack = (Sprite)ResourcesSystem.GetObject(new ElementCategory("chips_pack_sprites", id));

            var idToCount = InstanceBase<IAPHelper>.Instance.GetIDToChipsCount();
            // The map is indexed without a presence check, so the first product's id must be in
            // it.
            var firstRecommendedChipsCount = idToCount[firstProduct.definition.id];
            
            if (idToCount.ContainsKey(product.definition.id))
            {
                // Chips per price unit of the first product, or 0 when its price is 0 so that no
                // division by zero happens here; e.g. 100 chips for 2.00 gives 50.
                var firstChipCost = firstProduct.metadata.localizedPrice == 0
                    ? 0
                    : firstRecommendedChipsCount / firstProduct.metadata.localizedPrice;

                // Both unit prices divide by the first product's chip count, so their ratio
                // reduces to the first price divided by this product's price.
                var firstPackUnitPrice = firstProduct.metadata.localizedPrice / firstRecommendedChipsCount;
                var currentPackUnitPrice = product.metadata.localizedPrice / firstRecommendedChipsCount;

                if (firstProduct.metadata.localizedPrice == 0)
                {
                    var message = $"First product localized price is 0; Id: {firstProduct.definition.id}; Title: {firstProduct.metadata.localizedTitle}; Receipt: {firstProduct.receipt}";
                    InstanceBase<RemoteLogger>.Instance.LogMessage("purchase", message);
                }

                // e.g. a first price of 2.00 and this price of 1.00 give 2 × 100 − 100 = 100,
                // shown as "+100%"; equal prices give 0.
                var saleValue = firstPackUnitPrice / currentPackUnitPrice * 100 - 100;

                ChipsCount = firstRecommendedChipsCount.ToString();
                Price = product.metadata.localizedPriceString;

                // Until the double purchase is used, the first-buy layout shows the base count as
                // the old value and twice that as the new value. The arrow is hidden on the
                // reference product itself, and other products move the count label to the
                // configured y offset.
                if (!Assets.Scripts.PlayerData.PlayerDataStorage.IsDoublePurchaseUsed)
                {
                    _fistBuyVariant.Invoke();
                    if (product.definition.id.Equals(firstProduct.definition.id))
                    {
                        _arrowImageTransform.gameObject.SetActive(false);
                    }
                    OldChipsCount = firstRecommendedChipsCount.ToString();
                    ChipsCount = (firstRecommendedChipsCount * 2).ToString();
                    SaleText = string.Format(SaleTextTemplate, Math.Round(saleValue));
                    if (!product.definition.id.Equals(firstProduct.definition.id))
                    {
                        _chipsCountTransform.localPosition = new Vector3(_chipsCountTransform.localPosition.x, _offsetChipsIfSale);
                    }
                }
                else
                {
                    // In the normal layout, the reference product hides its arrow and old count.
                    // Other products show what their price would buy at the reference rate, plus
                    // the sale text, and the count label moves to a fixed y of -18.
                    _normalBuyVariant.Invoke();
                    if (product.definition.id.Equals(firstProduct.definition.id))
                    {
                        _arrowImageTransform.gameObject.SetActive(false);
                        _oldChipsCountTransform.gameObject.SetActive(false);
                    }
                    else
                    {
                        // e.g. at 50 chips per unit and a price of 5.00 this is 250; the int cast
                        // drops any fraction before invariant formatting.
                        var oldProductCost = firstChipCost * product.metadata.localizedPrice;
                        OldChipsCount = ((int)oldProductCost).ToString(CultureInfo.InvariantCulture);
                        SaleText = string.Format(SaleTextTemplate, Math.Round(saleValue));
                        _chipsCountTransform.localPosition = new Vector3(_chipsCountTransform.localPosition.x, -18);
                    }
                }
            }
        }

        private void OnClick()
        {
        }
    }
}
