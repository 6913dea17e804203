using System.Collections.Generic;
using model;

namespace Assets.Multiplayer.Rooms
{
    /// <summary>
    /// A table as the lobby and the server describe it: its seats, deck, game kind and bet, and
    /// the players already seated.
    /// </summary>
    public class Room
    {
        public Room(string id)
        {
            Id = id;
            Players = new List<Player>();
        }

        /// <summary>
        /// A copy with its own player list, so changes to the copy's seats leave the source alone.
        /// </summary>
        public Room(Room source) : this(source.Id)
        {
            Players = source.Players == null ? new List<Player>() : new List<Player>(source.Players);
            Bet = source.Bet;
            PlayersExpected = source.PlayersExpected;
            CardsCount = source.CardsCount;
            GameKind = source.GameKind;
            IsHiddenByServer = source.IsHiddenByServer;
            IsPrivate = source.IsPrivate;
        }

        public string Id { get; private set; }

        public List<Player> Players { get; set; }

        public int Bet { get; set; }

        public int PlayersExpected { get; set; }

        public int CardsCount { get; set; }

        public string GameKind { get; set; }

        public bool IsHiddenByServer { get; set; }

        public bool IsPrivate { get; set; }

        /// <summary>
        /// True for a room without an id or a player list, which the lobby drops.
        /// </summary>
        public bool IsNull
        {
            get { return string.IsNullOrEmpty(Id) || Players == null; }
        }

        /// <summary>
        /// A room can be joined while it is shown by the server and has a free seat.
        /// </summary>
        public bool IsAvaible
        {
            get { return !IsNull && !IsHiddenByServer && Players.Count < PlayersExpected; }
        }
    }
}
