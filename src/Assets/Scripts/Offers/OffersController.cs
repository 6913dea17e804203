using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Offers;

namespace Assets.Scripts.Offers
{
    /// <summary>
    /// Keeps the personal offers from the server's latest UpdateOffers. It starts listening the
    /// first time it is used.
    /// </summary>
    internal static class OffersController
    {
        private static List<Offer> _offers = new List<Offer>();

        static OffersController()
        {
            MultiplayerModel.Execute(() => MultiplayerModel.Instance.AddCallback("UpdateOffers", OnUpdateOffers, false));
        }

        /// <summary>
        /// The active offer that ends first, or null when none is running.
        /// </summary>
        public static Offer CurrentOffer
        {
            get { return _offers.Where(offer => offer.IsActive).OrderBy(offer => offer.EndTime).FirstOrDefault(); }
        }

        /// <summary>
        /// The offer last opened from a push notification.
        /// </summary>
        public static Offer OfferShownByPushNotification { get; set; }

        private static void OnUpdateOffers(EventArgs eventArgs)
        {
            _offers = ((UpdateOffersEventArgs)eventArgs).Offers ?? new List<Offer>();
        }
    }
}
