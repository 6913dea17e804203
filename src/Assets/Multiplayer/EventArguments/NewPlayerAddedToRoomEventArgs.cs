/*
 * Pairs a newly added Player with the Room object itself, unlike LobbyRoomPlayerAddedEventArgs,
 * which carries only a room id.
 */
using System;
using Assets.Multiplayer.Rooms;
using model;

namespace Assets.Multiplayer.EventArguments
{
    internal class NewPlayerAddedToRoomEventArgs : EventArgs
    {
        public NewPlayerAddedToRoomEventArgs(Player player, Room room)
        {
            Player = player;
            Room = room;
        }

        public Player Player { get; private set; }
        public Room Room { get; private set; }
    }
}
