/*
 * Immutable pair of a card's suit and value strings, both set once in the constructor.
 */
namespace Assets.Scripts.UI {
    public struct CardInfo {
        public CardInfo(string suit, string value) : this() {
            Suit = suit;
            Value = value;
        }

        public string Suit { get; private set; }

        public string Value { get; private set; }
    }
}
