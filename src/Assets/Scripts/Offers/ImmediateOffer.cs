using System.Collections.Generic;
using Assets.Scripts.UI.Views.Chests;

namespace Assets.Scripts.Offers
{
    /// <summary>
    /// An offer that starts when the server makes it and lasts Lifetime ms.
    /// </summary>
    public class ImmediateOffer : Offer
    {
        public ImmediateOffer(long created, string storeId, List<OfferGood> goods, long lifetime, ShowTime showTime)
            : base(created, storeId, goods, lifetime, showTime)
        {
        }

        public override long EndTime
        {
            get { return Created + Lifetime; }
        }
    }
}
