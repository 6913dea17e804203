namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// What an offer gives: an amount of chips.
    /// </summary>
    public class OfferGood
    {
        public OfferGood(long chips)
        {
            Chips = chips;
        }

        public long Chips { get; private set; }
    }
}
