using System;
using System.Collections.Generic;
using Assets.Multiplayer.Service;
using Assets.Scripts.Extensions;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Dictionary = logic.Dictionary<string, string>;

namespace model
{
    /// <summary>
    /// Storage for data
    /// </summary>
    public class DataAccessLayer
    {
        #region Private Vars

        /// <summary>
        /// Keyed by player id, so adding a player whose id is already present replaces the stored
        /// entry rather than duplicating it.
        /// </summary>
        private readonly logic.Dictionary<string, Player> _players; // playerID:Player
        /// <summary>
        /// One flat store for every scope: the gameId passed to the data methods is ignored, so
        /// equal keys from different tables overwrite each other.
        /// </summary>
        private readonly Dictionary _dataStore; // some data
        private readonly logic.List<Zone> _zones; // all cards and combinations

        #endregion

        public DataAccessLayer()
        {
            _zones = new logic.List<Zone>();
            _players = new logic.Dictionary<string, Player>();
            _dataStore = new Dictionary();
        }

        #region Functions

        /// <summary>
        /// Saving game data to server (server is emulated here)
        /// </summary>
        /// <param name="key"> data name </param>
        /// <param name="value"> data value </param>
        /// <param name="gameId"> data scope (table). usually array [tableID.UserID] </param>
        public void AddGameData(string key, string value, string gameId)
        {
            // Overwrites any earlier value under the same key; gameId is not part of the key.
            _dataStore[key] = value;
        }

        /// <summary>
        /// Resolves immediately; a missing key resolves to an empty string rather than failing, so
        /// callers cannot tell a missing key from a stored empty value.
        /// </summary>
        public logic.Promise<string> GetGameDataAsync(string key, string gameId)
        {
            if (_dataStore.ContainsKey(key))
            {
                return logic.Promise<string>.resolve<string>(_dataStore[key]);
            }
            return logic.Promise<string>.resolve<string>(string.Empty);
        }

        public string GetGameData(string key)
        {
            // Same lookup as GetGameDataAsync without the promise: a missing key gives an empty
            // string.
            return _dataStore.ContainsKey(key) ? _dataStore[key] : string.Empty;
        }

        // ------------------------ Players

        /// <summary>
        /// Add player to scope (table)
        /// </summary>
        /// <param name="player"> player to add </param>
        /// <param name="gameId"> data scope (table). usually array [tableID.UserID] </param>
        public logic.Promise<bool> AddPlayerAsync(Player player, string gameId)
        {
            // The loop below looks only at the first stored player sitting at the same room index,
            // then stops. If the main player is already in that seat and the main player is being
            // added again, it logs the clash and refuses. If the same id is already in that seat
            // it refuses quietly. Any other occupant of the seat does not block the add.
            var playerId = player.Id;
            var isMainPlayer = playerId == PlayerDataStorage.PlayerId;
            foreach (var p in _players.Values)
            {
                if (p.RoomIndex == player.RoomIndex)
                {
                    if (isMainPlayer && p.Id == PlayerDataStorage.PlayerId)
                    {
                        string mainError = new JObject
                        {
                            {"error", "AddPlayerAsyncError: player.RoomIndex == indexMainPlayer"},
                            {"players", GetPlayersDataState()},
                            {"player", player.ToJson()}
                        }.ToString(Newtonsoft.Json.Formatting.None);
                        SyrinoLogger.LogError(mainError);
                        RemoteLogger.Instance.LogMessage("add_player_error", mainError);
                        GameRecorder.SendLogForce(new Exception("Same room index"));
                        // Resolves false instead of failing, so the caller has to check the result
                        // to learn the player was not stored.
                        return logic.Promise<bool>.resolve<bool>(false);
                    }
                    if (p.Id == playerId)
                    {
                        return logic.Promise<bool>.resolve<bool>(false);
                    }
                    break;
                }
            }
            // Reached when no stored player has this room index, or the seat holder is a different
            // player; an existing entry with the same id is replaced.
            _players[player.Id] = player;
            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// Collect players by game scope
        /// </summary>
        public logic.Promise<logic.List<Player>> GetAllPlayersAsync(string gameId)
        {
            return logic.Promise<logic.List<Player>>.resolve<logic.List<Player>>(GetAllPlayers());
        }

        /// <summary>
        /// Returns a new list, so callers may change it without touching the stored players; an
        /// empty store gives an empty list, never null.
        /// </summary>
        public logic.List<Player> GetAllPlayers()
        {
            var result = new logic.List<Player>();
            try
            {
                if (_players != null)
                {
                    result.AddRange(_players.Values);
                }
            }
            catch (Exception e)
            {
                // Failures are only reported remotely; the caller still gets whatever was copied
                // before the exception, possibly an empty list.
                var error = new JObject
                {
                    {"exMessage", e.Message},
                    {"exStackTrace", e.StackTrace},
                    {"playersData", GetPlayersDataState()}
                };

                RemoteLogger.Instance.LogMessage("get_all_players_ex", 
                    error.ToString(Newtonsoft.Json.Formatting.None));
            }
            return result;
        }

        /// <summary>
        /// Returns player with id provided
        /// </summary>
        /// <param name="playerId"> id of player searched </param>
        public Player GetPlayerById(string playerId)
        {
            // Returns null for an unknown id instead of throwing.
            if (_players.ContainsKey(playerId))
            {
                return _players[playerId];
            }
            return null;
        }

        /// <summary>
        /// Updates edited player data
        /// </summary>
        /// <param name="player"> player to update </param>
        /// <param name="gameId"> game to update player data in </param>
        public logic.Promise<bool> UpdatePlayerAsync(Player player, string gameId)
        {
            return UpdatePlayerAsync(player, gameId, "None");
        }

        /// <summary>
        /// An unknown id is silently ignored, and the promise resolves true either way. Only
        /// ArgumentOutOfRangeException from Update is caught and logged with every stored id and
        /// the caller tag. Any other exception propagates.
        /// </summary>
        public logic.Promise<bool> UpdatePlayerAsync(Player player, string gameId, string caller)
        {
            try
            {
                var playerId = player.Id;
                if (_players.ContainsKey(playerId))
                {
                    _players[playerId].Update(player);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                string allPlayersInfo = "Players: ";
                foreach (var p in _players.Values)
                {
                    allPlayersInfo += p.Id + "; ";
                }
                allPlayersInfo += "Update player: " + player.Id;

                RemoteLogger.Instance.LogMessage("update_player_error:",
                    ex.Message + "; " + allPlayersInfo + "\nStackTrace: " + ex.StackTrace + "; Caller: " + caller);
            }

            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// Remove player from scope group
        /// </summary>
        /// <param name="player"> player to remove </param>
        /// <param name="gameId"> data scope (table). usually array [tableID.UserID] </param>
        public logic.Promise<bool> RemovePlayerAsync(Player player, string gameId)
        {
            // Removing an id that is not stored has no effect and still resolves true.
            _players.Remove(player.Id);
            return logic.Promise<bool>.resolve<bool>(true);
        }

        // -------------------------------------- Zones

        /// <summary>
        /// Saves zone to gameId
        /// </summary>
        /// <param name="zone"> zone to save </param>
        /// <param name="gameId"> data scope (table). usually array [tableID.UserID] </param>
        public logic.Promise<bool> AddZoneAsync(Zone zone, string gameId)
        {
            // No check on the name: a second zone with an existing name is appended, and name
            // lookups will return whichever one comes first.
            _zones.Add(zone);
            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// Handles zones data updated from server
        /// </summary>
        /// <param name="zones">new zones dictionary</param>
        public void UpdateZones(List<Zone> zones)
        {
            // Matches only top-level zones by name and replaces their element list in place, so
            // references held elsewhere stay valid. Subzones are not updated, and unmatched
            // incoming zones are appended as they are.
            foreach (var zone in zones)
            {
                var found = false;
                foreach (var zoneSave in _zones)
                {
                    if (zone.Name.Equals(zoneSave.Name))
                    {
                        zoneSave.Elements.Clear();
                        zoneSave.Elements.AddRange(zone.Elements);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    _zones.Add(zone);
                }
            }
        }

        /// <summary>
        /// Retrieves certain zone by name
        /// </summary>
        /// <param name="zoneName"> zone name </param>
        /// <param name="gameId"> data scope (table). usually array [tableID.UserID] </param>
        public logic.Promise<Zone> GetZoneByNameAsync(string zoneName, string gameId)
        {
            return logic.Promise<Zone>.resolve<Zone>(FindZone(zoneName, _zones));
        }

        /// <summary>
        /// Retrieves certain zone by name
        /// </summary>
        /// <param name="zoneName"> zone name </param>
        public Zone GetZoneByName(string zoneName)
        {
            return FindZone(zoneName, _zones);
        }

        /// <summary>
        /// Depth-first search: a top-level zone's own name is checked before its subzones, and the
        /// first match wins. Iterating a copy keeps the loop safe if the list changes during the
        /// search. No match anywhere gives null.
        /// </summary>
        private Zone FindZone(string zoneName, IList<Zone> zones)
        {
            var copy = new List<Zone>(zones);
            foreach (var zone in copy)
            {
                if (zone.Name.Equals(zoneName))
                {
                    return zone;
                }
                var innerZone = FindZone(zoneName, zone.Subzones);
                if (innerZone != null)
                {
                    return innerZone;
                }
            }
            return null;
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public logic.Promise<bool> UpdateZoneAsync(Zone zone, string gameId)
        {
            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public logic.Promise<bool> DeleteZoneAsync(string zoneName, string gameId)
        {
            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public logic.Promise<bool> AddElementAsync(Element element, string gameId)
        {
            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public logic.Promise<bool> DeleteElementAsync(Element element, string gameId)
        {
            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// not implemented remove player from all data scopes
        /// </summary>
        public logic.Promise<bool> RemovePlayerFromGame(string playerId, string gameId)
        {
            return logic.Promise<bool>.resolve<bool>(true);
        }

        /// <summary>
        /// Clear whole game data
        /// </summary>
        /// <param name="gameId"> game to clear</param>
        public void ClearData(string gameId)
        {
            // Empties each player's roles and zones and each zone's contents before dropping them,
            // so code still holding those objects sees them empty rather than showing stale data.
            foreach (var player in _players.Values)
            {
                player.Roles.Clear();
                player.Zones.Clear();
            }
            _players.Clear();
            _dataStore.Clear();
            foreach (var zone in _zones)
            {
                zone.Elements.Clear();
                zone.Subzones.Clear();
            }
            _zones.Clear();
        }

        public JObject GetZonesDataState()
        {
            var result = new JObject();
            try
            {
                CollectZonesData(_zones, result);
            }
            catch (Exception e)
            {
                result.Add("exMessage", e.Message);
                result.Add("exStack", e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Flattens the zone tree into one object keyed by zone name. JObject.Add throws on a
        /// duplicate name, and GetZonesDataState then records that error next to the data collected
        /// so far.
        /// </summary>
        private void CollectZonesData(IList<Zone> zones, JObject zonesData)
        {
            foreach (var zone in zones)
            {
                JArray zoneElements = JsonParser.GetJArray(zone.Elements);
                zonesData.Add(zone.Name, zoneElements);

                CollectZonesData(zone.Subzones, zonesData);
            }
        }

        /// <summary>
        /// Diagnostic snapshot: an exception partway through keeps the players already added and
        /// appends the error message and stack.
        /// </summary>
        public JObject GetPlayersDataState()
        {
            var result = new JObject();
            try
            {
                foreach (var pair in _players)
                {
                    result.Add(pair.Key, pair.Value.ToJson());
                }
            }
            catch (Exception e)
            {
                result.Add("exMessage", e.Message);
                result.Add("exStack", e.StackTrace);
            }

            return result;
        }
        #endregion Functions
    }
}
