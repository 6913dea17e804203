using System;
using System.Collections.Generic;

namespace Assets.Multiplayer.Rooms
{
    /// <summary>
    /// The lobby's room list from GetRooms. A missing list is given as an empty one.
    /// </summary>
    public class GetRoomsEventArgs : EventArgs
    {
        public GetRoomsEventArgs(List<Room> rooms)
        {
            Rooms = rooms ?? new List<Room>();
        }

        public List<Room> Rooms { get; private set; }
    }
}
