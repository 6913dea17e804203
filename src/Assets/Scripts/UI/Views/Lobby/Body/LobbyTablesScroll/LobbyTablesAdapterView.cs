/*
 * Connects the lobby manager to the infinite scroll of lobby tables. Start creates a LobbyAdapter,
 * binds table selection back to the manager, subscribes to room-change and league-change events,
 * and gives the manager delegates that read the room count and pick a random room from the
 * adapter. Room-change events become adapter calls that add, remove, hide or show rooms and update
 * their players, while a full room list replaces the adapter contents. SetActive enables or
 * disables both the scroll and this component, which also gates Update ticks and event handling;
 * on activation it clears the data and asks the manager for rooms.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.EventArguments.LobbyRoomChanges;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll;
using model;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll;
using UnityEngine;
using UnityEngine.Events;
using Random = System.Random;

namespace Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll
{
    public class LobbyTablesAdapterView : MonoBehaviour
    {
        [SerializeField] private InfiniteScrollRect _scrollRect;

        /// <summary>
        /// Kept empty; passing it to UpdateRooms clears all rooms from the scroll.
        /// </summary>
        private readonly List<Room> _emptyRoomsList = new List<Room>();
        private int _roomsCount;
        private LobbyAdapter _adapterScroll;
        public UnityEvent OnTableCreateClick;

        private void Start()
        {
            // The adapter exists only after this callback runs, which is why several methods below
            // check it for null.
            InstanceBase<LobbyManager>.Execute(() =>
            {
                _adapterScroll = new LobbyAdapter(_scrollRect, new LobbyAdapter.Actions(OnTableCreateClick),
                    ResourcesSystem.GetPrefab, new List<RoomCellPair>());
                // Selecting a room cell invokes OnLobbyTableClicked with the cell's arguments.
                _adapterScroll.BindAdapterAction((Enum) LobbyTableHolder.LobbyTableHolderActions.SelectRoom,
                    OnLobbyTableClicked);
                _scrollRect.SetAdapter(_adapterScroll);
                LobbyManager.Instance.RoomChanged += OnRoomChanged;
                // The manager reads these on demand, so they reflect the adapter's contents at the
                // time of the call.
                LobbyManager.Instance.ObtainRoomsCount = () => _adapterScroll.RoomsCount;
                LobbyManager.Instance.ObtainRandomRoom = _adapterScroll.GetRandomRoom;
            });
            
            InstanceBase<Leagues.LeaguesManager>.Execute(()=> 
            {
                Leagues.LeaguesManager.Instance.OnLeagueChange+= OnLeagueChanged;
            });
        }

        private void OnDestroy()
        {
            // Unsubscribes only from managers that are initialized, so teardown does not touch
            // absent singletons.
            if (InstanceBase<LobbyManager>.IsInitialized) LobbyManager.Instance.RoomChanged -= OnRoomChanged;
            
            if (InstanceBase<Leagues.LeaguesManager>.IsInitialized)  Leagues.LeaguesManager.Instance.OnLeagueChange-= OnLeagueChanged;
            
        }

        /// <summary>
        /// Editor context-menu helper that replaces the list with ten rooms of one player each and
        /// an expected count from 2 to 6, since Random.Next excludes its upper bound.
        /// </summary>
        [ContextMenu("Generate")]
        private void GenerateFakeRoom()
        {
            var roomsList = new List<Room>();
            var random = new Random();
            for (var i = 0; i < 10; i++)
            {
                var room = new Room(i.ToString())
                {
                    Players = new List<Player>
                    {
                        new Player("gwer", "gwer")
                    },
                    PlayersExpected = random.Next(2, 7),
                    GameKind = GameKind.Throwing
                };
                roomsList.Add(room);
            }

            UpdateRooms(roomsList);
        }

        /// <summary>
        /// Editor helper that adds one room with a fresh GUID as its id.
        /// </summary>
        [ContextMenu("AddElement")]
        private void AddElement()
            => _adapterScroll.AddElement(new Room(Guid.NewGuid().ToString())
            {
                PlayersExpected = new Random().Next(2, 7),
                Players = new List<Player>{new Player("gwer", "gwer")},
                GameKind = GameKind.Throwing
            });

        /// <summary>
        /// Editor helper that removes the element at index 0.
        /// </summary>
        [ContextMenu("RemoveElement")]
        private void RemoveElement()
            => _adapterScroll.RemoveElement(0);

        private void OnRoomChanged(object sender, EventArgs e)
        {
            // Events that arrive while the component is disabled are dropped; the next
            // SetActive(true) requests the room list again.
            if (!enabled) return;
            
            if (e is LobbyRoomCreatedEventArgs roomCreatedEventArgs)
            {
                AddRoom(roomCreatedEventArgs.Room);
            }
            else if (e is LobbyRoomDeletedEventArgs roomDeletedEventArgs)
            {
                RemoveRoom(roomDeletedEventArgs.RoomId);
            }
            else if (e is LobbyRoomPlayerAddedEventArgs playerAddedEventArgs)
            {
                AddPlayerToRoom(playerAddedEventArgs.RoomId, playerAddedEventArgs.Player);
            }
            else if (e is LobbyRoomPlayerLeaveEventArgs playerLeaveEventArgs)
            {
                RemovePlayerFromRoom(playerLeaveEventArgs.RoomId, playerLeaveEventArgs.PlayerId);
            }
            else if (e is LobbyRoomAllSlotsAreOccupiedEventArgs allSlotsAreOccupiedEventArgs)
            {
                // A full room is hidden rather than removed, and shown again when a free slot
                // appears.
                HideRoom(allSlotsAreOccupiedEventArgs.RoomId);
            }
            else if (e is LobbyRoomFreeSlotsAppearedEventArgs freeSlotsAppearedEventArgs)
            {
                ShowRoom(freeSlotsAppearedEventArgs.RoomId);
            }
            else if (e is GetRoomsEventArgs getRoomsEventArgs)
            {
                // A full room list replaces everything the adapter holds.
                UpdateRooms(getRoomsEventArgs.Rooms);
            }
        }

        private void UpdateRooms(List<Room> rooms)
        {
            if (_adapterScroll != null)
                _adapterScroll.ClearAndAddRange(rooms);
        }

        private void AddRoom(Room room) => _adapterScroll.AddElement(room);

        private void RemoveRoom(string roomId) => _adapterScroll.RemoveRoom(roomId);

        private void AddPlayerToRoom(string roomId, Player player) => _adapterScroll.AddPlayerToRoom(roomId, player);
        
        [ContextMenu("DebugThis")]
        private void DebugThis()
        {
            Debug.Log(string.Empty);
        }

        [ContextMenu("CalcContent")]
        private void RecalcContent()
        {
            _scrollRect.CalculateContent();
        }

        private void RemovePlayerFromRoom(string roomId, string playerId)
        {
            if (_adapterScroll == null) return;
            _adapterScroll.RemovePlayerFromRoom(roomId, playerId);
        }

        private void HideRoom(string roomId) => _adapterScroll.HideRoom(roomId);

        private void ShowRoom(string roomId) => _adapterScroll.ShowRoom(roomId);

        /// <summary>
        /// The bound action passes its arguments as an object array, and the first element is the
        /// room.
        /// </summary>
        private void OnLobbyTableClicked(object[] room)
        {
            if (room != null && room.Length > 0)
            {
                InstanceBase<LobbyManager>.Instance.OnLobbyTableClicked((Room)room[0]);
            }
        }

        private void Update()
        {
            // Uses unscaled time, so scroll updates are not affected by Time.timeScale.
            if (_adapterScroll != null)
                _adapterScroll.Update(Time.unscaledTime);
        }

        public void SetActive(bool active)
        {
            _scrollRect.enabled = active;

            if (active)
            {
                if (_adapterScroll != null)
                {
                    
                    // Clears the adapter's data, redraws and reloads the scroll before the manager
                    // is asked for rooms, so old tables are dropped first.
                    var data = _adapterScroll.GetData();
                    data?.Clear();

                    _adapterScroll.Notify(BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
                    
                    _scrollRect.Reload();
                }

                if (InstanceBase<LobbyManager>.IsInitialized)
                    LobbyManager.Instance.UpdateRooms();
            }

            // Disabling this component also stops Update and makes OnRoomChanged ignore events.
            enabled = active;
        }

        public void OnDeactivate()
        {
            _adapterScroll.UnlockScroll();
        }

        public void OnUserInfoChanged()
        {
            // Refreshes only the element at index 0 through a ChangeElement notification.
            if (_adapterScroll != null)
                _adapterScroll.NotifyByElement(BaseScrollNotify.ChangeElement, 0, typeof(BaseScrollNotify));
        }

        private void OnLeagueChanged(Leagues.LeagueModel obj)
        {
            // On a league change the scroll is emptied rather than updated in place.
            UpdateRooms(_emptyRoomsList);
        }
    }
}
