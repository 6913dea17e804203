/*
 * Offer card with a countdown label. UpdateTimer writes hours, minutes and seconds as two-digit
 * fields and drops whole days, and Repaint adds nothing to the base view.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Offers.UI {
    internal class RegularOfferView : OfferView {
        [SerializeField]
        private TextMeshProUGUI _timerLabel;

        private const string    TimeStringFormat = "{0:D2}:{1:D2}:{2:D2}";

        //---------------  PUBLIC ------------------

        public void UpdateTimer(TimeSpan value) {
            _timerLabel.text = string.Format(TimeStringFormat, value.Hours, value.Minutes, value.Seconds);
        }

        public override void Repaint(Offer offer) {
            base.Repaint(offer);
        }
    }
}
