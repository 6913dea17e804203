using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UINavigator.Core;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Reads what the program shows: the navigator's views and, in the lobby, the room list it hands its table list
    /// (LobbyManager.RoomChanged). Classes are named, not referenced, so the host builds while some are still pending.
    /// </summary>
    sealed class Screens
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        private static readonly Assembly Game = typeof(UnityEngine.Object).Assembly;
        private static readonly Type Lobby = Game.GetType("Assets.Scripts.UI.LobbyManager");
        private static readonly Type LobbyUI = Game.GetType("Assets.Scripts.UI.Lobby.LobbyUISystem");
        private static readonly Type PlayerData = Game.GetType("Assets.Scripts.PlayerData.PlayerDataStorage");
        private static readonly Type RoomList = Game.GetType("Assets.Multiplayer.Rooms.GetRoomsEventArgs");

        private readonly BootResult _result;
        private readonly Action<string> _report;
        private object _lobbyListened;
        private bool _roomsAsked;
        private bool _roomsListed;

        public Screens(BootResult result, Action<string> report)
        {
            _result = result;
            _report = report;
        }

        /// <summary>The navigator's views, top first ("A over B"), or null when it shows none.</summary>
        public static string Current()
        {
            if (!NavigationController.IsInitialized)
                return null;
            var views = NavigationController.Instance.GetViews().Where(v => v != null).Select(v => v.MapName).ToList();
            return views.Count == 0 ? null : string.Join(" over ", views);
        }

        /// <summary>
        /// True once the Lobby scene is active, its root screen has been shown to the signed-in player, and the room
        /// list has reached the lobby's table list.
        /// </summary>
        public bool LobbyShown()
        {
            ListenToLobby();
            if (SceneManager.GetActiveScene().name != "Lobby" || LobbyUI == null || !(bool)LobbyUI.GetProperty("WasActivated", Statics).GetValue(null))
                return false;
            _result.PlayerId = PlayerData.GetProperty("PlayerId", Statics).GetValue(null) as string;
            if (!_roomsAsked)
            {
                // The table list view asks for a full room list when it is switched on (LobbyTablesAdapterView.SetActive);
                // it is built from resource-bundle prefabs this repo does not hold, so the host makes its request.
                _report("the lobby's table list asks for its rooms (LobbyManager.UpdateRooms)");
                Lobby.GetMethod("UpdateRooms").Invoke(Lobby.GetProperty("Instance", Statics).GetValue(null), null);
                _roomsAsked = true;
            }
            return _roomsListed;
        }

        private void ListenToLobby()
        {
            if (Lobby == null || !(bool)Lobby.GetProperty("IsInitialized", Statics).GetValue(null))
                return;
            var lobby = Lobby.GetProperty("Instance", Statics).GetValue(null);
            if (ReferenceEquals(lobby, _lobbyListened))
                return;
            Lobby.GetEvent("RoomChanged").AddEventHandler(lobby, new EventHandler(OnRoomChanged));
            _lobbyListened = lobby;
        }

        private void OnRoomChanged(object sender, EventArgs e)
        {
            // The list the lobby empties once the table's scene replaced it is no listing of the lobby's.
            if (RoomList == null || !RoomList.IsInstanceOfType(e) || SceneManager.GetActiveScene().name != "Lobby")
                return;
            _result.Rooms.Clear();
            foreach (var room in (IEnumerable)RoomList.GetProperty("Rooms").GetValue(e))
                _result.Rooms.Add((string)room.GetType().GetProperty("Id").GetValue(room));
            _roomsListed = true;
            _report("lobby lists " + _result.Rooms.Count + " rooms" + (_result.Rooms.Count > 0 ? ": " + string.Join(", ", _result.Rooms) : ""));
        }
    }
}
