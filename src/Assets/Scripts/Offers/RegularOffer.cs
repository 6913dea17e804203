/*
 * An offer bounded by its ShowTime window: it ends at ShowTime.End and counts as active only from
 * ShowTime.Start onward.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Views.Chests;

namespace Assets.Scripts.Offers
{
    /// <summary>
    /// An offer shown inside its ShowTime window.
    /// </summary>
    public class RegularOffer : Offer
    {
        public RegularOffer(long created, string storeId, List<OfferGood> goods, long lifetime, ShowTime showTime)
            : base(created, storeId, goods, lifetime, showTime)
        {
        }

        public override long EndTime
        {
            get { return ShowTime.End; }
        }

        public override bool IsActive
        {
            // This adds a start check to the base end check. For example, with Start 1000, End
            // 5000 and Now 500, the result is false.
            get { return Now >= ShowTime.Start && base.IsActive; }
        }
    }
}
