/*
 * Base view for one offer card. Show and Hide toggle input, the animator trigger and the particle
 * objects, and a state field makes repeated calls do nothing. Repaint fills the labels from an
 * offer and keeps its product, and the buy button starts a purchase of that product through
 * IAPHelper once Repaint has run.
 */
using Assets.Scripts.Services;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.Offers.UI {
    internal class OfferView : MonoBehaviour {
        public enum State {
            Shown,
            Hidden,
            NotInitialized
        }

        [SerializeField]
        private Text            _chipsCountLabel;
        [SerializeField]
        private TextMeshProUGUI _oldPriceLabel;
        [SerializeField]
        private TextMeshProUGUI _newPriceLabel;
        [SerializeField]
        private Text            _profitLabel;
        [SerializeField]
        private Button          _buyButton;
        [SerializeField]
        private Animator        _animator;
        [SerializeField]
        private CanvasGroup     _canvasGroup;
        [SerializeField]
        private GraphicRaycaster _graphicRaycaster;
        [SerializeField]
        private List<ParticleSystem>    _particles;

        private const string            ProfitPostfix = "%";
        private Product                 _product = null;

        /// <summary>
        /// Starting as NotInitialized means neither guard matches, so the first Show or Hide always
        /// applies.
        /// </summary>
        private State                   _state = State.NotInitialized;
        private readonly int            AnimatorShowHash = Animator.StringToHash("Show");
        private readonly int            AnimatorIdleHash = Animator.StringToHash("Idle");

        //---------------  PRIVATE MONOBEHAVIOUR ------------------

        private void Awake() {
            // Removing first ensures the handler is attached only once.
            _buyButton.onClick.RemoveListener(OnBuyButtonClick);
            _buyButton.onClick.AddListener(OnBuyButtonClick);
        }

        private void OnDestroy() {
            _buyButton.onClick.RemoveListener(OnBuyButtonClick);
        }

        //---------------  PUBLIC ------------------

        public void Show() {
            if(_state == State.Shown) {
                return;
            }

            // Raycast blocking and the raycaster are re-enabled so the card takes input again
            // after Hide turned them off.
            _canvasGroup.blocksRaycasts = true;
            _graphicRaycaster.enabled = true;
            _state = State.Shown;
            _animator.SetTrigger(AnimatorShowHash);
            ActivateParticles(true);
        }

        public void Hide() {
            if(_state == State.Hidden) {
                return;
            }

            _canvasGroup.alpha = 0f;
            _canvasGroup.blocksRaycasts = false;
            _graphicRaycaster.enabled = false;
            _state = State.Hidden;
            _animator.SetTrigger(AnimatorIdleHash);
            ActivateParticles(false);
        }

        public virtual void Repaint(Offer offer) {
            _product = offer.Product;
            // The chip count comes from the first goods entry only; with no goods it falls back to
            // 1.
            long    chipsCount = offer.Goods.Count > 0
                ? offer.Goods[0].Chips
                : 1;
            _chipsCountLabel.text = BigNumberToShortString.GetCompleteFormattedString(chipsCount.ToString());
            // FakePrice fills the old-price label and Price fills the new one.
            _oldPriceLabel.text = IAPHelper.PriceByMask(offer.FakePrice);
            _newPriceLabel.text = IAPHelper.PriceByMask(offer.Price);
            // A ProfitPersent of 30 renders as 30%.
            _profitLabel.text = $"{offer.ProfitPersent}{ProfitPostfix}";
        }
 
        //---------------  PRIVATE ------------------

        private void OnBuyButtonClick() {
            // Clicks are ignored silently before Repaint has set a product, or before the IAP
            // helper exists and has finished initializing.
            if(_product == null  ||
               !IAPHelper.IsInitialized ||
               !IAPHelper.IsCompleteItilialize) {
                return;
            }

            IAPHelper.Instance.StartPurchase(_product);
        }

        /// <summary>
        /// Particles are toggled by activating or deactivating each system's GameObject, not by
        /// playing or stopping it.
        /// </summary>
        private void ActivateParticles(bool state) {
            foreach (ParticleSystem particleSystem in _particles) {
                particleSystem.gameObject.SetActive(state);
            }
        }
    }
}
