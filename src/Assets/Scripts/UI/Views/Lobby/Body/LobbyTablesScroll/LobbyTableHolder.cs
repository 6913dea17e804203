/*
 * Row view for the lobby list that shows two rooms: the upper view holds the pair's left room and
 * the lower view its right room. Taps are reported as a SelectRoom action carrying the tapped
 * room.
 */
using Assets.Multiplayer.Rooms;
using Zentenex.Modules.InfiniteScroll;
using UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll
{
    public class LobbyTableHolder : ViewHolder
    {
        public enum LobbyTableHolderActions
        {
            SelectRoom
        }

        [SerializeField]
        private LobbyTableView _upperTableView;

        [SerializeField]
        private LobbyTableView _lowerTableView;

        /// <summary>
        /// True when neither view holds a room, as after Hide.
        /// </summary>
        public bool IsEmpty
        {
            get { return _upperTableView.GetRoomData() == null && _lowerTableView.GetRoomData() == null; }
        }

        public Room GetLeftRoom()
        {
            return _upperTableView.GetRoomData();
        }

        public Room GetRightRoom()
        {
            return _lowerTableView.GetRoomData();
        }

        public void UpdateData(Room roomUp, Room roomDown)
        {
            _upperTableView.SetRoomData(roomUp);
            _lowerTableView.SetRoomData(roomDown);
        }

        public void UpdateData(RoomCellPair pair)
        {
            _upperTableView.SetRoomData(pair.Left.Room);
            _lowerTableView.SetRoomData(pair.Right.Room);
        }

        /// <summary>
        /// Values other than 0 and 1 send nothing. The room sent is whatever the view holds, which
        /// may be null.
        /// </summary>
        public void OnClick(int value)
        {
            //Если значение != 0 значит нажата нижняя кнопка, 
            //так что отправляем ей правый комнату
            switch (value)
            {
                case 0:
                    NotifyAction(LobbyTableHolderActions.SelectRoom, _upperTableView.GetRoomData());
                    break;
                case 1:
                    NotifyAction(LobbyTableHolderActions.SelectRoom, _lowerTableView.GetRoomData());
                    break;
            }
        }

        /// <summary>
        /// Clears both views, so a row past the data shows no rooms.
        /// </summary>
        public void Hide()
        {
            _lowerTableView.SetRoomData(null);
            _upperTableView.SetRoomData(null);
        }
    }
}
