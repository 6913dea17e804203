/*
 * Identifies, by its room id alone, a lobby room whose slots all became occupied.
 */
using System;

namespace Assets.Multiplayer.EventArguments.LobbyRoomChanges
{
    internal class LobbyRoomAllSlotsAreOccupiedEventArgs : EventArgs
    {
        public LobbyRoomAllSlotsAreOccupiedEventArgs(string roomId)
        {
            RoomId = roomId;
        }

        public string RoomId { get; private set; }
    }
}
