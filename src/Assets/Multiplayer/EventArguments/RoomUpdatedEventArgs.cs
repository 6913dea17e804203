/*
 * Reports a room update with the Room, the list of players marked ready and an integer room index.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Rooms;
using logic;
using model;

namespace Assets.Multiplayer.EventArguments
{
    public class RoomUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the given list reference itself, not a copy, so later changes to that list are
        /// visible to handlers.
        /// </summary>
        public RoomUpdatedEventArgs(Room room, System.Collections.Generic.List<Player> readyPlayers, int roomIndex)
        {
            Room = room;
            ReadyPlayers = readyPlayers;
            RoomIndex = roomIndex;
        }

        public Room Room { get; private set; }
        public System.Collections.Generic.List<Player> ReadyPlayers { get; private set; }
        public int RoomIndex { get; private set; }
    }
}
