/*
 * A scroll adapter that shows lobby rooms two per cell, stacked as an upper and a lower table.
 * UpdateRooms swaps in the list of room pairs and reloads; GetCell creates cells from the prefab
 * on demand and fills them by index. A click on either table goes from the cell's event to the
 * adapter's LobbyTableClicked event with that table's Room, which is null when the slot was given
 * no room.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.ScrollAdapter;
using Assets.Multiplayer.Rooms;
using model;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll
{
    internal class LobbyTableCell : Cell
    {
        [SerializeField] private LobbyTableView _upperTableView;
        [SerializeField] private LobbyTableView _lowerTableView;

        public void UpdateData(RoomsPair roomsPair)
        {
            _upperTableView.SetRoomData(roomsPair.UpperRoom);
            _lowerTableView.SetRoomData(roomsPair.LowerRoom);
        }

        public override void TurnOnLogic()
        {
            
        }

        public override void TurnOffLogic()
        {
            
        }

        public event Action<Room> TableViewClicked;

        /// <summary>
        /// Forwards the room currently stored in the upper view.
        /// </summary>
        public void OnUpperTableClick()
        {
            TableViewClicked?.Invoke(_upperTableView.GetRoomData());
        }

        public void OnLowerTableClick()
        {
            TableViewClicked?.Invoke(_lowerTableView.GetRoomData());
        }
    }

    internal class LobbyTablesAdapter : BaseAdapter<LobbyTableCell, LobbyTablesParameters>
    {
        private List<RoomsPair> _rooms;

        public LobbyTablesAdapter(LobbyTablesParameters parameters) : base(parameters)
        {

        }

        public event Action<Room> LobbyTableClicked;

        public override LobbyTableCell GetCell(LobbyTableCell cell, int index)
        {
            // A null cell means no instance is available to reuse; the click handler is attached
            // only at creation, so reused cells are not subscribed twice.
            if (cell == null)
            {
                cell = UnityEngine.Object.Instantiate(_parameters.CellPrefab.gameObject)
                    .GetComponent<LobbyTableCell>();
                cell.gameObject.SetActive(true);

                cell.transform.SetParent(_parameters.Content);
                cell.TableViewClicked += OnCellTableViewClicked;
            }
            
            cell.UpdateData(_rooms[index]);
            return cell;
        }

        /// <summary>
        /// UpdateRooms must run before this, since the count comes from the stored list.
        /// </summary>
        public override int GetCellsCount()
        {
            return _rooms.Count;
        }

        public override float GetWidth(int index)
        {
            // Every cell has the same fixed width regardless of index.
            return 688f;
        }
        
        public void UpdateRooms(List<RoomsPair> rooms)
        {
            _rooms = rooms;
            
            ReloadData();
        }

        private void OnCellTableViewClicked(Room room)
        {
            LobbyTableClicked?.Invoke(room);
        }
    }

    [Serializable]
    internal class LobbyTablesParameters : BaseParameters
    {
        [SerializeField] private RectTransform _cellPrefab;
        public RectTransform CellPrefab { get => _cellPrefab; set => _cellPrefab = value; }
    }

    public class RoomsPair
    {
        public Room UpperRoom { get; set; }
        public Room LowerRoom { get; set; }
    }
}
