using System.Globalization;
using System.Linq;

namespace Assets.Multiplayer.Rooms
{
    /// <summary>
    /// The lobby filter sent with GetRooms: the selected player counts, deck sizes, game kinds and
    /// accessibility ("Private"/"Public"), plus the leagues whose rooms are wanted.
    /// </summary>
    public class RoomFilter
    {
        public RoomFilter(string[] playersCount, string[] cardsCount, string[] gameKinds, string[] accessibility)
        {
            PlayersCount = playersCount ?? new string[0];
            CardsCount = cardsCount ?? new string[0];
            GameKinds = gameKinds ?? new string[0];
            Accessibility = accessibility ?? new string[0];
        }

        public string[] PlayersCount { get; private set; }

        public string[] CardsCount { get; private set; }

        public string[] GameKinds { get; private set; }

        public string[] Accessibility { get; private set; }

        public string PreviousLeague { get; set; }

        public string CurrentLeague { get; set; }

        /// <summary>
        /// True when the room's seats, deck size, game kind and accessibility are all among the
        /// selected values. An empty selection lets every value through.
        /// </summary>
        public bool ValidateRoom(Room room)
        {
            if (room == null)
            {
                return false;
            }

            return Fits(PlayersCount, room.PlayersExpected.ToString(CultureInfo.InvariantCulture))
                   && Fits(CardsCount, room.CardsCount.ToString(CultureInfo.InvariantCulture))
                   && Fits(GameKinds, room.GameKind)
                   && Fits(Accessibility, room.IsPrivate ? "Private" : "Public");
        }

        private static bool Fits(string[] selected, string value)
        {
            return selected.Length == 0 || selected.Contains(value);
        }
    }
}
