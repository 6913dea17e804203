using System.Collections.Generic;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    /// <summary>
    /// A fixed deal for a new table: card codes joined by ';', one hand and one role per player,
    /// listed in the same order.
    /// </summary>
    public class ManualSetupData
    {
        public string DeckCards { get; set; }

        public string TrumpCard { get; set; }

        public List<string> PlayersCards { get; set; } = new List<string>();

        public List<string> PlayersRoles { get; set; } = new List<string>();
    }
}
