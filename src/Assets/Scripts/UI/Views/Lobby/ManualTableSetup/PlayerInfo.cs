using System.Collections.Generic;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    /// <summary>
    /// A player's zone as set up by hand: its name, role letter ("A", "D" or "P") and cards.
    /// </summary>
    internal class PlayerInfo
    {
        public PlayerInfo(string name, string role, List<CardView> cards)
        {
            Name = name;
            Role = role;
            Cards = cards;
        }

        public string Name { get; private set; }

        public string Role { get; private set; }

        public List<CardView> Cards { get; private set; }
    }
}
