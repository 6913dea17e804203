/*
 * Refreshes a lobby timer label every frame from the current offer's remaining time; when there is
 * no offer or the time is negative, the label keeps its last text.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Offers.UI {
    internal class OfferSkinLobby : MonoBehaviour {
        [SerializeField]
        private TextMeshProUGUI     _timerLabel;

        private const string        TimeStringFormat = "{0:D2}:{1:D2}:{2:D2}";

        private void Update() {
            if(OffersController.CurrentOffer != null && OffersController.CurrentOffer.TimeLeft >= TimeSpan.Zero) {
                // Only the Hours component is shown, so whole days are dropped: 1 day 2:03:04
                // renders as 02:03:04.
                _timerLabel.text = string.Format(TimeStringFormat,
                                                 OffersController.CurrentOffer.TimeLeft.Hours,
                                                 OffersController.CurrentOffer.TimeLeft.Minutes,
                                                 OffersController.CurrentOffer.TimeLeft.Seconds);
            }
        }
    }
}
