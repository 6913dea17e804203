using UnityEngine;

namespace Assets.Scripts.UI.Views
{
    /// <summary>
    /// One card of the manual table setup. It knows its suit and where it currently lies: in its
    /// suit panel, in a zone (deck or a player's hand) or in the trump slot.
    /// </summary>
    public class CardView : MonoBehaviour
    {
        public enum Place
        {
            Suits,
            ZoneCards,
            Trump
        }

        /// <summary>
        /// "Hearts", "Diamonds", "Spades" or "Clubs", as the suit panels expect.
        /// </summary>
        [SerializeField]
        private string _suitName = null;

        public string SuitName
        {
            get { return _suitName; }
        }

        public Place CurrentPlace { get; set; }
    }
}
