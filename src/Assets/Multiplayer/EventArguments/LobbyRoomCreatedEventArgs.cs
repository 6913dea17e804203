/*
 * Hands the newly created Room object itself to event handlers, not just its id.
 */
using System;
using Assets.Multiplayer.Rooms;

namespace Assets.Multiplayer.EventArguments
{
    internal class LobbyRoomCreatedEventArgs : EventArgs
    {
        public LobbyRoomCreatedEventArgs(Room room)
        {
            Room = room;
        }

        public Room Room { get; private set; }
    }
}
