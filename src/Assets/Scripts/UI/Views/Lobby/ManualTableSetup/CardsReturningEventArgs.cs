using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    /// <summary>
    /// The cards a zone gives back to the suit panels.
    /// </summary>
    internal class CardsReturningEventArgs : EventArgs
    {
        public CardsReturningEventArgs(List<CardView> cards)
        {
            Cards = cards;
        }

        public List<CardView> Cards { get; private set; }
    }
}
