/*
 * A card zone for the trump card. Before it adds a card, it raises CardsReturning with the cards
 * it already holds so that handlers can take them back first.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    internal class TrumpView : ZoneView
    {
        public TrumpView() : base()
        {
        }

        public override void AddNewCard(CardView cardView)
        {
            ReturnCards();

            base.AddNewCard(cardView);
        }
    }
}
