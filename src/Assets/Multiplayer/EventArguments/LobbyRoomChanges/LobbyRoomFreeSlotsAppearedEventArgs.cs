/*
 * Identifies, by its room id alone, a lobby room in which free slots have appeared.
 */
using System;

namespace Assets.Multiplayer.EventArguments.LobbyRoomChanges
{
    internal class LobbyRoomFreeSlotsAppearedEventArgs : EventArgs
    {
        public LobbyRoomFreeSlotsAppearedEventArgs(string roomId)
        {
            RoomId = roomId;
        }

        public string RoomId { get; private set; }
    }
}
