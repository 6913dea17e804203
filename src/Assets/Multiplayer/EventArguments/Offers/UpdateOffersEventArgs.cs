/*
 * Pulls the offer list out of a Response's data dictionary.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Service;
using Assets.Scripts.Offers;

namespace Assets.Multiplayer.EventArguments.Offers
{
    internal class UpdateOffersEventArgs : EventArgs
    {
        public UpdateOffersEventArgs(Response response)
        {
            Dictionary<string, object> data = response.Data;

            // Offers stays null when the "Offers" key is absent or, because of the as cast, when
            // its value is not a List<Offer>.
            if (data.ContainsKey("Offers")) {
                Offers = data["Offers"] as List<Offer>;
            }
        }

        public List<Offer> Offers { get; private set; }
    }
}
