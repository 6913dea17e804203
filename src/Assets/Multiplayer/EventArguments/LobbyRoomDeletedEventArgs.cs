/*
 * Names the deleted lobby room by its id only.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class LobbyRoomDeletedEventArgs : EventArgs
    {
        public LobbyRoomDeletedEventArgs(string roomId)
        {
            RoomId = roomId;
        }

        public string RoomId { get; private set; }
    }
}
