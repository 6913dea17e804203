/*
 * Holds one room slot with a shown room and at most one pending room. After a room is removed, the
 * slot waits NextSetTime seconds of unscaled time. Rooms set during that wait are held as pending,
 * and UpdateRoom shows them once the wait is over, so an emptied slot does not switch to a new
 * room at once.
 */
using System;
using Assets.Multiplayer.Rooms;
using UnityEngine;

namespace UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll
{
    [Serializable]
    public class LobbyCellRoomModel
    {
        private const float NextSetTime = 1f;

        [SerializeField]
        private Room _room;
        [SerializeField]
        private Room _nextRoom;
        /// <summary>
        /// Unscaled time from which the slot may show a new room directly; RemoveRoom sets it one
        /// second ahead.
        /// </summary>
        [SerializeField]
        private float _nextSet;

        public Room Room
        {
            get { return _room; }
        }

        /// <summary>
        /// Empties the slot and returns the pending room if there is one, otherwise the shown room,
        /// or null for an empty slot. The wait is not changed.
        /// </summary>
        public Room Dequeue()
        {
            Room room = null;
            if (_room != null)
            {
                room = _room;
                _room = null;
            }

            if (_nextRoom != null)
            {
                room = _nextRoom;
                _nextRoom = null;
            }

            return room;
        }

        public bool CanSet
        {
            get { return _room == null && _nextRoom == null; }
        }

        public float NextSet
        {
            get { return _nextSet; }
        }

        public void RemoveRoom()
        {
            _room = null;
            _nextSet = Time.unscaledTime + NextSetTime;
        }

        /// <summary>
        /// Returns true only when a pending room was moved into the empty slot, which tells the
        /// adapter to refresh the row.
        /// </summary>
        public bool UpdateRoom(float time)
        {
            if (_room != null || _nextRoom == null || time < _nextSet)
            {
                return false;
            }

            _room = _nextRoom;
            _nextRoom = null;
            return true;
        }

        /// <summary>
        /// An occupied slot ignores the call, and when a pending room is already waiting the new
        /// one is dropped. Example: RemoveRoom at time 10 sets the wait to end at 11. SetRoom at
        /// 10.4 stores the room as pending, and UpdateRoom(11.2) shows it.
        /// </summary>
        public void SetRoom(Room room)
        {
            if (_room != null)
            {
                return;
            }

            if (Time.unscaledTime > _nextSet)
            {
                _room = room;
            }
            else if (_nextRoom == null)
            {
                _nextRoom = room;
            }
        }

        /// <summary>
        /// Removing the shown room starts the wait; removing a pending room does not.
        /// </summary>
        public bool TryRemoveById(string id)
        {
            if (_room != null && _room.Id.Equals(id))
            {
                RemoveRoom();
                return true;
            }

            if (_nextRoom != null && _nextRoom.Id.Equals(id))
            {
                _nextRoom = null;
                return true;
            }

            return false;
        }

        public Room GetRoomById(string id)
        {
            if (_room != null && _room.Id.Equals(id))
            {
                return _room;
            }

            if (_nextRoom != null && _nextRoom.Id.Equals(id))
            {
                return _nextRoom;
            }

            return null;
        }

        /// <summary>
        /// A negative wait lets the next SetRoom show its room directly.
        /// </summary>
        public void Clear()
        {
            _room = null;
            _nextRoom = null;
            _nextSet = -1f;
        }
    }
}
