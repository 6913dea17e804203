/*
 * Pairs a lobby room id with the full Player object that was added to that room.
 */
using System;
using model;

namespace Assets.Multiplayer.EventArguments
{
    internal class LobbyRoomPlayerAddedEventArgs : EventArgs
    {
        public LobbyRoomPlayerAddedEventArgs(string roomId, Player player)
        {
            RoomId = roomId;
            Player = player;
        }

        public string RoomId { get; private set; }
        public Player Player { get; private set; }
    }
}
