/*
 * Pairs a lobby room id with the id of the player who left it; no Player object is carried.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class LobbyRoomPlayerLeaveEventArgs : EventArgs
    {
        public LobbyRoomPlayerLeaveEventArgs(string roomId, string playerId)
        {
            RoomId = roomId;
            PlayerId = playerId;
        }

        public string RoomId { get; private set; }
        public string PlayerId { get; private set; }
    }
}
