/*
 * Holds the store product that a purchase view offers. BuyProduct sends a purchase-click analytics
 * event with the product id and then starts the purchase through IAPHelper. SetProduct must run
 * first, since BuyProduct reads the product's definition.
 */
using Assets.Scripts.Attributes;
using Assets.Scripts.PlayerData;
using Zentenex.Architecture.BaseClasses;
using System.Numerics;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.UI.ModelViews.Lobby.IAP
{
    internal class PurchaseModelView: ModelView
    {
        private Product _product;

        public void SetProduct(Product product)
        {
            _product = product;
        }

        public void BuyProduct()
        {
            InstanceBase<AnalyticsManager>.Instance.SendPurchaseEvent(AnalyticsManager.PurchaseEvent.PurchaseClick, _product.definition.id);
            InstanceBase<IAPHelper>.Instance.StartPurchase(_product);
        }
    }
}
