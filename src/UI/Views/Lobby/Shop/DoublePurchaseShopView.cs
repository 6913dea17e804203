/*
 * Changes the sale display so the base chip count becomes the old value and double it the new
 * value, ignoring the sale fraction.
 */
using TMPro;

namespace UI.Views.Lobby.Shop
{
    public class DoublePurchaseShopView : PurchaseShopView
    {
        protected override void SetSale(int chips, double sale)
        {
            _chipsOldComponent.text = _chipsComponent.text;
            _chipsComponent.text = (chips * 2).ToString();
        }
    }
}
