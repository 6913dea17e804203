/*
 * Feeds the lobby's infinite scroll. Items 0 and 1 are a rating header and a leagues header. Each
 * later item shows one RoomCellPair, two room slots, from DataSet at the position minus 2. Rooms
 * that are full, marked hidden by the server, or empty on a bulk load are parked in _hiddenRooms,
 * and the room and player events move them between that list and the slots. Each call to Update
 * shows delayed rooms. Every five seconds it also drops duplicate rooms, shifts rooms up into
 * earlier free slots and locks the item count to the last filled row.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Lobby;
using Assets.Scripts.UI.Lobby.SelectTabelActivityV2;
using JetBrains.Annotations;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.PoolManger.Containers;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll
{
    public class LobbyAdapter : ScrollAdapter<RoomCellPair, ElementCategory>
    {
        #region static

        /// <summary>
        /// Seconds between compaction passes in NextMoveUp.
        /// </summary>
        private const float NextMoveUpTime = 5;
        /// <summary>
        /// Count of header items before the first room row. It also serves as the number of slots
        /// per pair when slot indexes are built and split in NextMoveUp and MoveUp.
        /// </summary>
        private const int AdvancedItems = 2;

        #endregion

        /// <summary>
        /// Actions for the holder of this adapter to trigger
        /// </summary>
        private Actions _actions;

        /// <summary>
        /// Rooms kept out of the slots because they are full, hidden by the server or emptied. They
        /// are searched by id, and ShowRoom and RemovePlayerFromRoom can return them to slots.
        /// </summary>
        private LinkedList<Room> _hiddenRooms;

        /// <summary>
        /// Room ids already seen during one RemoveInvalidRooms pass; it is cleared at the start of
        /// each pass.
        /// </summary>
        private HashSet<string> _tmpHashCodeDic;
        /// <summary>
        /// -1 means ItemCount follows DataSet.Count plus the headers; any other value is the count
        /// locked by FixContentSize. Only ClearAndAddRange resets it to -1.
        /// </summary>
        private int _lockItemSize = -1;

        public LobbyAdapter(InfiniteScrollRect owner, Actions actions, [NotNull] Func<ElementCategory, GameObject> getObvjetc, [NotNull] ICollection<RoomCellPair> data) : base(owner, getObvjetc, data)
        {
            _actions = actions;
            _hiddenRooms = new LinkedList<Room>();
            _tmpHashCodeDic = new HashSet<string>();
        }

        private ElementCategory[] _elemetsCategories;

        /// <summary>
        /// Built once on first use. The order matters because TryInitPool and ElementType pick
        /// categories by index: 0 is leagues, 1 is rating and 2 is room rows.
        /// </summary>
        protected override ElementCategory[] AllElementCategories => _elemetsCategories ??
                                                                     (_elemetsCategories = new[]
        {
            new ElementCategory("LobbyHoldersV2", "LeaguesHolder"),
            new ElementCategory("LobbyHoldersV2", "LobbyRatingHolder"),
            new ElementCategory("LobbyHoldersV2", "RoomHolder")
        });

        /// <summary>
        /// Seeds the pools with holders already placed under the scroll content: every
        /// LobbyTableHolder, plus the first leagues holder and the first rating holder found.
        /// </summary>
        public override void TryInitPool(IPool<object, ViewHolder> poolElements)
        {
            //Holders
            IPoolContainer<ViewHolder> lobbyTableContainer = poolElements.GetContainer(AllElementCategories[2]);

            LobbyTableHolder[] lobbyTableHolders = Owner.Content.RectTransform.GetComponentsInChildren<LobbyTableHolder>();
            foreach (LobbyTableHolder tableHolder in lobbyTableHolders)
            {
                lobbyTableContainer.Put(tableHolder);
            }

            IPoolContainer<ViewHolder> leagueContainer = poolElements.GetContainer(AllElementCategories[0]);
            leagueContainer.Put(Owner.Content.RectTransform.GetComponentInChildren<LobbyLeaguesHolderV2>());

            IPoolContainer<ViewHolder> ratingContainer = poolElements.GetContainer(AllElementCategories[1]);
            ratingContainer.Put(Owner.Content.RectTransform.GetComponentInChildren<LobbyRatingHolder>());
        }

        public override object GetValue(int position)
        {
            return null;
        }

        /// <summary>
        /// Example: with 3 pairs and no lock this is 5. Once FixContentSize finds the last filled
        /// pair at index 1, it stays 4 until ClearAndAddRange resets the lock.
        /// </summary>
        public override int ItemCount => _lockItemSize == -1 ? DataSet.Count + AdvancedItems : _lockItemSize;
        public int RoomsCount => DataSet.Count;

        /// <summary>
        /// Must agree with GetHolderType: position 0 is the rating header, position 1 the leagues
        /// header, and every other position a room row.
        /// </summary>
        public override object ElementType(int position)
        {
            switch (position)
            {
                case 0:
                    return AllElementCategories[1];
                case 1:
                    return AllElementCategories[0];
                default:
                    return AllElementCategories[2];
            }
        }

        public override Type GetHolderType(int position)
        {
            switch (position)
            {
                case 0:
                    return typeof(LobbyRatingHolder);
                case 1:
                    return typeof(LobbyLeaguesHolderV2);
                default:
                    return typeof(LobbyTableHolder);
            }
        }

        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            base.OnBindViewHolder(viewHolder, position);
            Type type = GetHolderType(position);

            if (type == typeof(LobbyTableHolder))
            {
                LobbyTableHolder holder = (LobbyTableHolder) viewHolder;
                // Turns the scroll position into a DataSet index. Rows past the data are emptied
                // instead of bound.
                position -= AdvancedItems;
                if (position >= DataSet.Count)
                {
                    holder.Hide();
                    return;
                }

                RoomCellPair roomPair = DataSet[position];
                holder.UpdateData(roomPair);
            }
            else if (type == typeof(LobbyLeaguesHolderV2))
            {
                LobbyLeaguesHolderV2 league = (LobbyLeaguesHolderV2) viewHolder;
                league.SetData(_actions.OnTableCreateClick);
                // Kept so UnlockScroll can reach the bound leagues holder.
                _leagueHolder = league;
            }
            else if (type == typeof(LobbyRatingHolder))
            {
                LobbyRatingHolder rating = (LobbyRatingHolder) viewHolder;
                rating.SetData();
            }
        }

        /// <summary>
        /// Time at or after which the next compaction pass in NextMoveUp may run.
        /// </summary>
        private float _timeNextMoveUp;
        private LobbyLeaguesHolderV2 _leagueHolder;
        /// <summary>
        /// Slots that are free during the current compaction pass, in scan order. A slot is
        /// numbered as its pair index times 2, plus 0 for left or 1 for right.
        /// </summary>
        private readonly Queue<int> _freeIndexes = new Queue<int>();

        /// <summary>
        /// Because || short-circuits, when the left slot shows its pending room the right slot is
        /// only checked on a later call. Row changes here skip the resize. The content is
        /// recalculated once, and only if the compaction changed the item count.
        /// </summary>
        public void Update(float time)
        {
            for (int i = 0; i < DataSet.Count; i++)
            {
                RoomCellPair pair = DataSet[i];
                if (pair.Left.UpdateRoom(time) || pair.Right.UpdateRoom(time))
                {
                    ElementChange(i, false);
                }
            }

            if (NextMoveUp(time))
            {
                Owner.CalculateContent();
            }
        }

        /// <summary>
        /// Returns true only when a pass ran and changed ItemCount. Duplicates are removed first so
        /// they are not moved up. Each slot is then visited in order: free ones join the queue, and
        /// filled ones move to the oldest free slot.
        /// </summary>
        private bool NextMoveUp(float time)
        {
            if (DataSet == null)
            {
                return false;
            }

            if (time < _timeNextMoveUp)
            {
                return false;
            }

            _timeNextMoveUp = time + NextMoveUpTime;

            RemoveInvalidRooms();

            _freeIndexes.Clear();

            for (int dataIndex = 0; dataIndex < DataSet.Count; dataIndex++)
            {
                bool change = false;
                // Slot number of the left cell; for example, pair 3 gives slots 6 and 7.
                int currnetIndex = dataIndex * AdvancedItems;
                RoomCellPair pair = DataSet[dataIndex];
                TryCellMoveUp(pair.Left, currnetIndex, ref change);
                TryCellMoveUp(pair.Right, currnetIndex + 1, ref change);

                if (change)
                {
                    ElementChange(dataIndex, false);
                }
            }

            #region debug

            DebugDistinction();

            #endregion

            return FixContentSize();
        }

        private void TryCellMoveUp(LobbyCellRoomModel roomModel, int currnetIndex, ref bool change)
        {
            if (roomModel.CanSet)
            {
                _freeIndexes.Enqueue(currnetIndex);
            }
            else
            {
                MoveUp(roomModel, currnetIndex, ref change);
            }
        }

        /// <summary>
        /// Takes the room out of its slot and gives it to the oldest free slot, then queues the
        /// slot it left. Example: with slot 0 free and slot 3 filled, pair 1's right room goes to
        /// pair 0's left cell, and slot 3 joins the queue. If the target cell was emptied less than
        /// a second ago, SetRoom stores the room as pending and Update shows it later.
        /// </summary>
        private void MoveUp(LobbyCellRoomModel roomModel, int currnetIndex, ref bool change)
        {
            if (_freeIndexes.Count == 0)
            {
                return;
            }

            Room element = roomModel.Dequeue();
            int freeIndex = _freeIndexes.Dequeue();

            int cubeIndex = freeIndex / AdvancedItems;
            RoomCellPair pair = DataSet[cubeIndex];
            switch (freeIndex % AdvancedItems)
            {
                case 0:
                    pair.Left.SetRoom(element);
                    break;
                case 1:
                    pair.Right.SetRoom(element);
                    break;
            }

            // The target row is refreshed here; the source row is refreshed by the caller through
            // change.
            ElementChange(cubeIndex, false);

            _freeIndexes.Enqueue(currnetIndex);
            change = true;
        }

        private readonly List<Room> _randomRooms = new List<Room>(16);

        /// <summary>
        /// Picks uniformly among the rooms shown in slots that pass IsFitsFilters. It returns null
        /// when none fits. Random.Range excludes the upper bound, so the index stays in range.
        /// </summary>
        public Room GetRandomRoom()
        {
            _randomRooms.Clear();
            RoomFilter filter = RoomFilterRules.GetFilters();
            foreach (RoomCellPair pair in DataSet)
            {
                Room room = pair.Left.Room;
                if (IsFitsFilters(room, filter))
                {
                    _randomRooms.Add(room);
                }

                room = pair.Right.Room;
                if (IsFitsFilters(room, filter))
                {
                    _randomRooms.Add(room);
                }
            }

            if (_randomRooms.Count == 0)
            {
                return null;
            }

            return _randomRooms[UnityEngine.Random.Range(0, _randomRooms.Count)];
        }

        /// <summary>
        /// A room fits when it exists, is available, its bet is no higher than the player's chips,
        /// and the current filter accepts it.
        /// </summary>
        private bool IsFitsFilters(Room room, RoomFilter filter)
        {
            return room != null && room.IsAvaible && room.Bet <= PlayerDataStorage.Chips &&
                   filter.ValidateRoom(room);
        }

        /// <summary>
        /// index counts the nodes before the match. On no match it ends equal to the list length,
        /// so it is never a DataSet index.
        /// </summary>
        private static Room TryGetFirstRoom(LinkedList<Room> rooms, string id, out int index)
        {
            index = 0;
            for (LinkedListNode<Room> node = rooms.First; node != null; node = node.Next)
            {
                Room room = node.Value;
                if (room != null && !string.IsNullOrEmpty(room.Id) &&
                    room.Id.Equals(id))
                {
                    return room;
                }

                index++;
            }

            return null;
        }

        /// <summary>
        /// Returns the index of the first pair whose GetRoom finds the id, or -1 and null when no
        /// pair does.
        /// </summary>
        private static Room TryGetFirstRoom(List<RoomCellPair> rooms, string id, out int index)
        {
            int length = rooms.Count;
            for (int i = 0; i < length; i++)
            {
                RoomCellPair pair = rooms[i];
                Room room = pair.GetRoom(id);
                if (room != null)
                {
                    index = i;
                    return room;
                }
            }

            index = -1;
            return null;
        }

        /// <summary>
        /// Reads Next before removing, since a removed node no longer links to the rest of the
        /// list.
        /// </summary>
        private static void RemoveNullRoom(LinkedList<Room> list)
        {
            LinkedListNode<Room> next;
            for (LinkedListNode<Room> node = list.First; node != null; node = next)
            {
                next = node.Next;
                Room room = node.Value;
                if (room == null || room.IsNull)
                {
                    list.Remove(node);
                }
            }
        }

        /// <summary>
        /// A shown room that becomes full leaves its slot for the front of _hiddenRooms. A hidden
        /// room only gains the player. The row is refreshed with a resize, which can shrink
        /// ItemCount when the last filled row empties.
        /// </summary>
        public void AddPlayerToRoom(string roomId, model.Player player)
        {
            int cell;
            Room room = TryGetFirstRoom(DataSet, roomId, out cell);
            if (room != null)
            {
                room.Players.Add(player);
                if (room.PlayersExpected == room.Players.Count)
                {
                    _hiddenRooms.AddFirst(room);
                    DataSet[cell].TryRemoveRoom(room.Id);
                }

                ElementChange(cell);
                DebugDistinction();
            }
            else
            {
                room = TryGetFirstRoom(_hiddenRooms, roomId, out cell);
                if (room != null)
                {
                    room.Players.Add(player);
                }
                else
                {
                    SyrinoLogger.Log("AddPlayerToRoom: Room not found: " + roomId);
                }
            }
        }

        /// <summary>
        /// Fills the first free slot in reading order. With none free it appends a new pair and
        /// reports -1, so the caller redraws the whole list instead of one row.
        /// </summary>
        private void SetCellValue(Room room, out int index)
        {
            LobbyCellRoomModel cell = GetFirstFreeCell(out index);
            if (cell != null)
            {
                cell.SetRoom(room);
                return;
            }

            DataSet.Add(new RoomCellPair(room, null));
            FixContentSize();
            index = -1;
        }

        /// <summary>
        /// Fixes the item count before notifying, so the scroll recalculates its content size
        /// whenever a row change alters it.
        /// </summary>
        public override void NotifyByElement(Enum notifyCommand, int position, Type typeEnum = null)
        {
            if (FixContentSize())
            {
                Owner.CalculateContent();
            }

            base.NotifyByElement(notifyCommand, position, typeEnum);
        }

        /// <summary>
        /// Locks ItemCount to the rows up to the last non-empty pair, plus the headers, and reports
        /// whether the count changed. Example: 6 pairs with the last filled one at index 3 give 6,
        /// and no filled pair gives 2, the headers only. Trailing empty pairs stay in DataSet.
        /// </summary>
        private bool FixContentSize()
        {
            int itemPosition = 0;
            int value = ItemCount;
            for (int dataIndex = DataSet.Count - 1; dataIndex >= 0; dataIndex--)
            {
                if (!DataSet[dataIndex].IsEmpty)
                {
                    itemPosition = dataIndex + 1;
                    break;
                }
            }

            _lockItemSize = itemPosition + AdvancedItems;
            return value != ItemCount;
        }

        /// <summary>
        /// Scans pairs in order, left before right, for a slot whose CanSet is true; index is -1
        /// when none is found.
        /// </summary>
        private LobbyCellRoomModel GetFirstFreeCell(out int index)
        {
            for (int i = 0; i < DataSet.Count; i++)
            {
                RoomCellPair tmp = DataSet[i];
                if (tmp.Left.CanSet)
                {
                    index = i;
                    return tmp.Left;
                }

                if (tmp.Right.CanSet)
                {
                    index = i;
                    return tmp.Right;
                }
            }

            index = -1;
            return null;
        }

        /// <summary>
        /// Hidden rooms are checked first. One not hidden by the server leaves the hidden list, and
        /// goes back into a slot if it has more than one player before the removal. Otherwise the
        /// room is looked up among the slots. If removing the player empties the room, it goes to
        /// the end of _hiddenRooms and, when its row is known, out of that row. A room hidden by
        /// the server causes no redraw.
        /// </summary>
        public void RemovePlayerFromRoom(string roomId, string playerId)
        {
            int cell;
            Room room = TryGetFirstRoom(_hiddenRooms, roomId, out cell);
            // The linked-list position is not a DataSet index, so the row counts as unknown until
            // SetCellValue or the DataSet lookup sets it.
            cell = -1;
            if (room != null && !room.IsHiddenByServer)
            {
                _hiddenRooms.Remove(room);
                if (room.Players.Count > 1)
                {
                    SetCellValue(room, out cell);
                }
            }
            else
            {
                RemoveNullRoom(_hiddenRooms);
            }

            if (room == null && DataSet != null)
            {
                room =
                    TryGetFirstRoom(DataSet, roomId, out cell);
            }


            if (room != null)
            {
                model.Player player = null;
                foreach (model.Player p in room.Players)
                {
                    if (p == null || string.IsNullOrEmpty(p.Id) || !p.Id.Equals(playerId))
                    {
                        continue;
                    }

                    player = p;
                    break;
                }

                if (player != null)
                {
                    // Removes every entry with that id, not only the first one found.
                    room.Players.RemoveAll((p) => p.Id.Equals(player.Id));
                    if (room.Players.Count == 0)
                    {
                        _hiddenRooms.AddLast(room);
                        if (cell > -1)
                        {
                            DataSet[cell].TryRemoveRoom(roomId);
                        }
                    }
                }
            }

            if (room != null && !room.IsHiddenByServer)
            {
                if (cell == -1)
                {
                    Notify(BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
                }
                else
                {
                    ElementChange(cell);
                }
            }

            DebugDistinction();
        }

        /// <summary>
        /// Clears the server flag. The room returns to a slot only when it has players and is not
        /// full; otherwise it stays hidden.
        /// </summary>
        public void ShowRoom(string roomId)
        {
            int index;
            Room room = TryGetFirstRoom(_hiddenRooms, roomId, out index);
            if (room != null)
            {
                room.IsHiddenByServer = false;
                if (room.Players.Count != room.PlayersExpected && room.Players.Count > 0)
                {
                    _hiddenRooms.Remove(room);
                    int cell;
                    SetCellValue(room, out cell);
                    if (cell == -1)
                    {
                        Notify(BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
                    }
                    else
                    {
                        ElementChange(cell);
                    }
                }
            }
            else
            {
                RemoveNullRoom(_hiddenRooms);
            }
        }

        /// <summary>
        /// Only rooms in slots are affected; an id not found there changes nothing.
        /// </summary>
        public void HideRoom(string roomId)
        {
            int cell;
            Room room = TryGetFirstRoom(DataSet, roomId, out cell);

            if (room != null)
            {
                room.IsHiddenByServer = true;
                _hiddenRooms.AddFirst(room);
                DataSet[cell].TryRemoveRoom(room.Id);
                ElementChange(cell);
                DebugDistinction();
            }
        }

        /// <summary>
        /// index is a DataSet index, and adding AdvancedItems gives the scroll position. Passing
        /// false for resizeForce skips FixContentSize; loops do this when their caller fixes the
        /// size once afterwards.
        /// </summary>
        private void ElementChange(int index, bool resizeForce = true)
        {
            if (resizeForce)
            {
                NotifyByElement(BaseScrollNotify.ChangeElement, index + AdvancedItems, typeof(BaseScrollNotify));
            }
            else
            {
                base.NotifyByElement(BaseScrollNotify.ChangeElement, index + AdvancedItems, typeof(BaseScrollNotify));
            }
        }

        /// <summary>
        /// Rooms with a null Players list are logged and dropped. Unlike in ClearAndAddRange, an
        /// empty room that is not full goes into a slot here.
        /// </summary>
        public void AddElement(Room room)
        {
            if (room.Players == null)
            {
                Debug.LogError("AddElement() element.Players == null");
                return;
            }

            if (room.Players.Count == room.PlayersExpected || room.IsHiddenByServer)
            {
                _hiddenRooms.AddFirst(room);
            }
            else
            {
                int index;
                SetCellValue(room, out index);

                if (index == -1)
                {
                    Notify(BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
                }
                else
                {
                    ElementChange(index);
                }
            }

            DebugDistinction();
        }

        /// <summary>
        /// Hidden rooms are checked first. Only when the id is not there are the slots searched,
        /// and the row is refreshed if a slot gave the room up.
        /// </summary>
        public void RemoveRoom(string roomId)
        {
            int index;
            Room room = TryGetFirstRoom(_hiddenRooms, roomId, out index);
            if (room != null)
            {
                _hiddenRooms.Remove(room);
            }
            else
            {
                RemoveNullRoom(_hiddenRooms);
            }

            if (room == null && DataSet != null)
            {
                if (TryRemoveRoom(roomId, out index))
                {
                    if (index != -1)
                    {
                        ElementChange(index);
                    }
                }

                DebugDistinction();
            }
        }

        private void DebugDistinction()
        {
        }

        /// <summary>
        /// Sets each mask entry to true once the holder's left room (entry 0) or right room (entry
        /// 1) id is found in any pair. Entries already true are left as they are.
        /// </summary>
        private void Validate(ref bool[] mask, LobbyTableHolder holder)
        {
            Room left = holder.GetLeftRoom();
            Room right = holder.GetRightRoom();
            foreach (RoomCellPair pair in DataSet)
            {
                if (!mask[0])
                {
                    mask[0] = pair.GetRoom(left.Id) != null;
                }

                if (!mask[1])
                {
                    mask[1] = pair.GetRoom(right.Id) != null;
                }
            }
        }

        /// <summary>
        /// Stops at the first pair that gives up the id and returns its index; when none does it
        /// returns false with index -1.
        /// </summary>
        private bool TryRemoveRoom(string id, out int index)
        {
            for (int i = 0; i < DataSet.Count; i++)
            {
                if (DataSet[i].TryRemoveRoom(id))
                {
                    index = i;
                    return true;
                }
            }

            index = -1;
            return false;
        }

        /// <summary>
        /// Empties the cell, then puts the room back if its id is new in this pass, as pending if
        /// the cell's wait is still running. A repeated id is dropped, and the cell starts its
        /// one-second wait.
        /// </summary>
        private void ValidateCell(LobbyCellRoomModel cell, ref bool isChange)
        {
            Room room = cell.Dequeue();
            if (room == null)
            {
                return;
            }

            string roomId = room.Id;
            if (!_tmpHashCodeDic.Contains(room.Id))
            {
                _tmpHashCodeDic.Add(roomId);
                cell.SetRoom(room);
                return;
            }

            cell.RemoveRoom();
            isChange = true;
        }

        /// <summary>
        /// The first occurrence of each id in scan order is kept: pairs in order, left before
        /// right.
        /// </summary>
        private void RemoveInvalidRooms()
        {
            _tmpHashCodeDic.Clear();
            for (int cubeIndex = 0; cubeIndex < DataSet.Count; cubeIndex++)
            {
                bool change = false;
                RoomCellPair pair = DataSet[cubeIndex];
                ValidateCell(pair.Left, ref change);
                ValidateCell(pair.Right, ref change);
                if (change)
                {
                    ElementChange(cubeIndex, false);
                }
            }
        }

        /// <summary>
        /// Rebuilds everything from scratch. Rooms that are full, empty or hidden by the server go
        /// to _hiddenRooms, and the rest fill pairs two at a time.
        /// </summary>
        public void ClearAndAddRange(ICollection<Room> rooms)
        {
            _lockItemSize = -1;
            _hiddenRooms.Clear();
            int index = 0;
            // cell tracks the last pair appended. A value of 0 or more means that pair's right
            // slot is open. ignoreCell means the next room needs a new pair. -1 means no pair has
            // been appended yet.
            const int ignoreCell = -2;
            int cell = -1;

            DataSet.Clear();
            foreach (Room room in rooms)
            {
                if (room == null || string.IsNullOrEmpty(room.Id))
                {
                    continue;
                }

                if (room.Players.Count >= room.PlayersExpected || room.Players.Count == 0 ||
                    room.IsHiddenByServer)
                {
                    _hiddenRooms.AddFirst(room);
                }
                else
                {
                    // Example with four visible rooms. The first finds no free slot in the cleared
                    // list and appends pair 0, so cell is 0. The second fills pair 0's right slot,
                    // so cell is -2. The third appends pair 1, so cell is 1, and the fourth fills
                    // pair 1's right slot.
                    if (cell >= 0)
                    {
                        DataSet[cell].Right.SetRoom(room);
                        cell = ignoreCell;
                    }
                    else if (cell == ignoreCell)
                    {
                        DataSet.Add(new RoomCellPair(room, null));
                        cell = DataSet.Count - 1;
                    }
                    else
                    {
                        LobbyCellRoomModel cellView = GetFirstFreeCell(out index);
                        if (cellView != null)
                        {
                            cellView.SetRoom(room);
                        }
                        else
                        {
                            DataSet.Add(new RoomCellPair(room, null));
                            cell = DataSet.Count - 1;
                        }
                    }
                }
            }

            // Locks the count and redraws the whole list once, after the loop.
            FixContentSize();
            Notify(BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
            DebugDistinction();
        }

        public void UnlockScroll()
        {
            if (_leagueHolder != null)
            {
            }
        }

        /// <summary>
        /// Actions for the holder of this adapter to trigger (must be provided on the construction of the adaper)
        /// </summary>
        public struct Actions
        {
            /// <summary>
            /// Passed to the leagues header in OnBindViewHolder.
            /// </summary>
            public readonly UnityEvent OnTableCreateClick;

            public Actions(UnityEvent onTableCreateClick)
            {
                this = new Actions();
                OnTableCreateClick = onTableCreateClick;
            }
        }
    }
}
