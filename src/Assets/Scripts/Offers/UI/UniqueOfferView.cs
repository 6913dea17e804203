/*
 * Offer card with no behaviour beyond the base offer view.
 */
namespace Assets.Scripts.Offers.UI {
    internal class UniqueOfferView : OfferView {
    }
}
