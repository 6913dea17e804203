/*
 * Holds the chosen trump suit for a group of TrumpSuitView children. UpdateSelection lets each
 * child recolor itself against the chosen name and then stores that name in SelectedSuit, which
 * stays null until the first choice.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    internal class TrumpSuitsView : MonoBehaviour
    {
        [SerializeField]
        private TrumpSuitView[] _suitViews = null;
        
        public string SelectedSuit { get; private set; }

        public void UpdateSelection(string suit)
        {
            foreach (TrumpSuitView view in _suitViews) {
                view.UpdateSelection(suit);
            }

            SelectedSuit = suit;
        }
    }
}
