/*
 * Holds the left and right room slots for one row of the lobby scroll, each wrapped in a
 * LobbyCellRoomModel; a null room leaves its slot unset.
 */
using Assets.Multiplayer.Rooms;

namespace UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll
{
    [System.Serializable]
    public struct RoomCellPair
    {
        [UnityEngine.SerializeField] private LobbyCellRoomModel _left;
        [UnityEngine.SerializeField] private LobbyCellRoomModel _right;

        public RoomCellPair(Room left, Room right)
        {
            // Gives every field a defined value before the slot models are created.
            this = default;
            _left = new LobbyCellRoomModel();
            _right = new LobbyCellRoomModel();
            
            if (left != null)
            {
                _left.SetRoom(left);
            }

            if (right != null)
            {
                _right.SetRoom(right);
            }
        }

        public LobbyCellRoomModel Left => _left;

        public LobbyCellRoomModel Right => _right;

        /// <summary>
        /// True only when both slots report CanSet.
        /// </summary>
        public bool IsEmpty => _left.CanSet && _right.CanSet;

        public Room GetRoom(string id)
        {
            // The left slot is searched first, and the right slot only when the left has no match.
            return Left.GetRoomById(id) ?? Right.GetRoomById(id);
        }

        public bool TryRemoveRoom(string roomId)
        {
            // Stops at the first slot that removes the room.
            if (Left.TryRemoveById(roomId))
                return true;
            if (Right.TryRemoveById(roomId))
                return true;

            return false;
        }
        
        public void Clear()
        {
            _left.Clear();
            _right.Clear();
        }
    }
}
