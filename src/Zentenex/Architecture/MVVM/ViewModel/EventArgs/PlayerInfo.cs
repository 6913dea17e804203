using System.Collections.Generic;
using Assets.Scripts.UI.Views;

namespace Zentenex.Architecture.MVVM.ViewModel.EventArgs
{
    /// <summary>
    /// One player's zone of the manual table setup: its name, role letter and cards.
    /// </summary>
    public class PlayerInfo
    {
        public PlayerInfo(string name, string role, List<CardView> cards)
        {
            Name = name;
            Role = role;
            Cards = cards;
        }

        public string Name { get; private set; }

        /// <summary>
        /// "A" for the attacker, "D" for the defender, "P" for a pending player.
        /// </summary>
        public string Role { get; private set; }

        public List<CardView> Cards { get; private set; }
    }
}
