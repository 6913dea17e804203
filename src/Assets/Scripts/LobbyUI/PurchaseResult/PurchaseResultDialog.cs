/*
 * Shows the result of a chips purchase or an advertisement reward. A caller fills the dialog
 * through RepaintPurchase or RepaintAdvertisement, which set the icon, the translated name and the
 * formatted count, and the OK button closes it. Show stretches the view over its parent before the
 * base show runs.
 */
using System.Collections;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Lobby.Shop;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI;
using UI.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.LobbyUI.PurchaseResult
{
    class PurchaseResultDialog : BaseUIView
    {
        public const string TitleLocKey = "PURCHASE_RESULT_DIALOG_TITLE";
        private const string DefaultChipsPackIconId = "chipspack1";
        private const string ChipsNameLocKey = "PURCHASE_RESULT_DIALOG_CHIPS_NAME";

        [SerializeField]
        private Button _okButton;
        
        [SerializeField]
        private ResourcesImage _image;
        [SerializeField]
        private Text _purchaseNameLabel;
        [SerializeField]
        private Text _purchaseCountLabel;

        /// <summary>
        /// The listener added here is removed in OnDestroy, so the button keeps no handler once the
        /// dialog is gone.
        /// </summary>
        private void Start()
        {
            _okButton.onClick.AddListener(OnOkButtonClick);
        }

        private void OnDestroy()
        {
            _okButton.onClick.RemoveListener(OnOkButtonClick);
        }

        public override IEnumerator Show()
        {
            this.ExpandParent();
            return base.Show();
        }

        /// <summary>
        /// Closes at once when the product lookup finds no product. Both labels are cleared first,
        /// so a product whose id lacks "chips" shows only its icon, if it has one.
        /// </summary>
        public void RepaintPurchase(string productId)
        {
            var purchaseInfo = ShopActivity.GetChipsPurchaseItem(productId);
            if (purchaseInfo.Product == null) 
            {
                Close();
                return;
            }
            
            if (purchaseInfo.Icon != null)
            {
                _image.UpdateValue(purchaseInfo.Icon);
            }

            _purchaseNameLabel.text = string.Empty;
            _purchaseCountLabel.text = string.Empty;
            if (purchaseInfo.Product.definition.id.Contains("chips"))
            {
                // Falls back to the default pack icon only when the purchase carried no icon and
                // the image still has no sprite.
                if (_image.sprite == null)
                {
                    _image.UpdateValue(DefaultChipsPackIconId);
                }
                _purchaseNameLabel.text = ResourcesService.Translate(ChipsNameLocKey);
                _purchaseCountLabel.text = purchaseInfo.ChipsAdd.ToString().GetCompleteFormattedString();
            }
        }

        /// <summary>
        /// Unlike a purchase, an advertisement reward always uses the default pack icon, with the
        /// count formatted the same way.
        /// </summary>
        public void RepaintAdvertisement(long chipsCount)
        {
            _image.UpdateValue(DefaultChipsPackIconId);
            _purchaseNameLabel.text = ResourcesService.Translate(ChipsNameLocKey);
            _purchaseCountLabel.text = chipsCount.ToString().GetCompleteFormattedString();
        }

        private void OnOkButtonClick() => Close();
    }
}
