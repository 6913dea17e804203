/*
 * Receives server responses for a card game and its lobby, and turns them into model updates and
 * named callbacks. Responses enter through CompleteResponse. Most are queued and drained each
 * frame by Update, while the types in _exceptions run at once. Each response then passes through
 * ExecuteGlobalResponse (account, lobby, shop, error and pause messages) and ExecuteGameResponse
 * (table, room, players, zones, timers and rounds). Listeners subscribe by string key with
 * AddCallback, and Callback invokes them under one lock. Player and zone data live in a
 * DataAccessLayer that is passed GameId. Turn timers, leavers and a trail of deleted players are
 * kept here. Table setup pauses the queue, and FinishTableCreation must follow it to resume.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Assets.DeckRules;
using Assets.GameMode;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.EventArguments.LobbyRoomChanges;
using Assets.Multiplayer.EventArguments.Offers;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Service;
using Assets.Scripts;
using Assets.Scripts.Logs;
using Assets.Scripts.Models.Profile;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Chests;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.ServerTimeService;
using gameLogic;
using gameLogic.card;
using gameLogic.eventArgs;
using model;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Scripts.EventArgs;
using UnityEngine;

#endregion

namespace Assets.Multiplayer
{
    /// <summary>
    /// Init must run before AddCallback, Callback or any response is handled. It creates the lock,
    /// the callback table and the data access layer, and those fields are null until then.
    /// </summary>
    public class MultiplayerModel : InstanceBase<MultiplayerModel>, IModel
    {
        public static class EventTypes
        {
            public const string TableSetupFinished = "TableSetupFinished";
        }

        /// <summary>
        /// Message type of the synthetic response built by ChangeDataReceivingState. It is also
        /// listed in _exceptions, so it never waits in the queue.
        /// </summary>
        public const string FakePauseResponseMessageType = "Pause";

        /// <summary>
        /// Lifecycle of the current table, compared by equality in this class. Idle and Ended block
        /// most game responses. FillingRoom enables room syncing. GameStarted and PlayerFinished
        /// let turn timers tick.
        /// </summary>
        [Flags]
        public enum MultiplayerGameState
        {
            Idle = 0,
            FillingRoom = 1,
            GameStarted = 2,
            PlayerFinished = 3,
            Ended = 4,
        }

        /// <summary>
        /// Message types that skip the queue in CompleteResponse and still reach
        /// ExecuteGameResponse while the state is Idle or Ended. Pause must be listed here: queued
        /// responses are not drained while paused, so a queued unpause would never run.
        /// </summary>
        private readonly string[] _exceptions =
                {
                    "ChipsUpdated", "GetStatistics", "ActionMessage", "Pause", "GetPlayerProfile"
                };

        /// <summary>
        /// Pending responses. CompleteResponse fills it, and Update drains it in arrival order
        /// unless receiving is paused.
        /// </summary>
        private readonly Queue<Response> _responses = new Queue<Response>();

        /// <summary>
        /// Drives card moves and subzone changes. When it is not assigned in the inspector, Init
        /// looks it up among the child objects.
        /// </summary>
        [SerializeField]
        private MoveCardController _moveCardController;

        /// <summary>
        /// Stores players, zones and game data, with the current GameId passed to each call. It is
        /// created in Init.
        /// </summary>
        private DataAccessLayer _dataAccessLayer;

        /// <summary>
        /// Listener lists keyed by event name, often with a player id appended. Every access goes
        /// through _callbacksLock.
        /// </summary>
        private Dictionary<string, List<Action<EventArgs>>> _callbacks;
        /// <summary>
        /// Turn length taken from the game state in SetupTable. Reset timers and timers that are
        /// not running start from this value.
        /// </summary>
        private int _playerTurnTimeout;

        /// <summary>
        /// Maps a player id to whether that player's turn timer is running. FinishTableCreation
        /// builds it and ClearData nulls it. Timer messages for ids that are not in it are ignored.
        /// </summary>
        private Dictionary<string, bool> _playersTime;

        /// <summary>
        /// Changed only by the Pause response. While it is true, Update leaves queued responses
        /// untouched.
        /// </summary>
        private bool _isDataReceivingPaused;

        /// <summary>
        /// Ids of players who left, checked by IsLeaver. It is replaced from Leavers data in
        /// SetupTable or UpdatePlayers, appended to in FinishedPlayerLeaveGame and reset to empty
        /// in ClearData.
        /// </summary>
        private List<string> _leavers;

        /// <summary>
        /// One lock for all access to _callbacks, including while handlers run.
        /// </summary>
        private object _callbacksLock;

        private MultiplayerGameState _state;

        /// <summary>
        /// Suffix joined to a player id to form the key for that player's action-list callback.
        /// </summary>
        public string ActionDescriptionCallbackKey { get; private set; }

        /// <summary>
        /// Set in SetupTable and null after ClearData or EndGame. CompareElements sorts cards with
        /// it.
        /// </summary>
        public string Trump { get; private set; }

        /// <summary>
        /// Set in SetupTable and by RoundStarted. Subzone changes tagged with a later round wait
        /// until it matches.
        /// </summary>
        public int Round { get; private set; }

        /// <summary>
        /// Assigning the current value does nothing. Only a real change fires GameStateChanged with
        /// empty args.
        /// </summary>
        public MultiplayerGameState State
        {
            get { return _state; }

            set
            {
                if (value == _state)
                {
                    return;
                }

                _state = value;

                Callback("GameStateChanged", System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Players removed from the model, each with a label for the code path that removed it.
        /// FinishTableCreation skips and reports any id still listed. A confirmed re-add clears the
        /// id again.
        /// </summary>
        private List<DeletedPlayerInfo> _deletedPlayers = new List<DeletedPlayerInfo>();

        /// <summary>
        /// Snapshot of the last table setup (time, continue flag and raw response), read by
        /// GetDataState.
        /// </summary>
        private JObject _tableState;

        // we save last card move in order to send it to log
        private JObject _lastMovedCard;

        // we save finish table creation time in order to send it to log
        private string _finishTableCreationTime;

        // we save last pause time in order to send it to log
        private string _lastTimeDataPaused;

        // we save last time when pause was removed in order to send it to log
        private string _lastTimeDataRemovedFromPause;

        // info about deleted player in order to send it to log
        private struct DeletedPlayerInfo
        {
            /// <summary>
            /// Place is a short label naming the removing code path, such as PlayerExitRoom or
            /// UpdateRoom-NotFound.
            /// </summary>
            public DeletedPlayerInfo(string playerId, string place)
            {
                PlayerId = playerId;
                Place = place;
            }

            public string PlayerId { get; private set; }

            public string Place { get; private set; }
        }

        /// <summary>
        /// Id of the current game, set in SetupTable and passed to every data layer call.
        /// </summary>
        public string GameId { get; private set; }

        /// <summary>
        /// Unity per-frame update. It drains the queue in arrival order and rechecks the pause flag
        /// after each response, so a response that pauses (table setup or game end) leaves later
        /// ones queued. Example: the queue holds TableSetupFinished then ZonesCreated. The first
        /// response pauses receiving, and ZonesCreated waits until FinishTableCreation resumes it.
        /// </summary>
        private void Update()
        {
            // Has been locked
            if (_isDataReceivingPaused)
            {
                return;
            }

            // Response cool-down
            while (!_isDataReceivingPaused && _responses.Count > 0)
            {
                var response = _responses.Dequeue();
                SafeExecuteResponse(response);
            }
        }

        /// <summary>
        /// Connects the replay and console sources to this model, then builds the data layer, lock
        /// and callback table. The move controller must be found before its moved callback is set.
        /// ElementMoved listeners are reached only through that callback.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // GameRecorder gets CompleteResponse, which follows the queue. ConsoleFormer gets
            // ExecuteResponse, which runs at once, ignoring both the queue and the pause flag.
            GameRecorder.SetExecute(CompleteResponse);
            ConsoleFormer.SetExecuteResponse(ExecuteResponse);
            ActionDescriptionCallbackKey = "ActionDescription";

            _dataAccessLayer = new DataAccessLayer();

            _callbacksLock = new object();
            _callbacks = new Dictionary<string, List<Action<EventArgs>>>();

            if (_moveCardController == null)
            {
                _moveCardController = gameObject.GetComponentInChildren<MoveCardController>();
            }

            _moveCardController.SetElementMovedCallback(e => { Callback("ElementMoved", e); });
        }

        /// <summary>
        /// Registers a listener for a key; null keys are ignored. The first listener always creates
        /// the list. After that, isSingle true (the default) logs a warning with the stack trace
        /// and drops the new listener, while false appends it. Example: AddCallback(k, a) then
        /// AddCallback(k, b) keeps only a; with isSingle false, both a and b run.
        /// </summary>
        public void AddCallback(string key, Action<EventArgs> callback, bool isSingle = true)
        {
            if (key == null)
            {
                return;
            }

            lock (_callbacksLock)
            {
                if (!_callbacks.ContainsKey(key))
                {
                    var callbacks = new List<Action<EventArgs>>
                            {
                                    callback
                            };
                    _callbacks.Add(key, callbacks);
                    return;
                }

                if (!isSingle)
                {
                    _callbacks[key].Add(callback);
                }
                else
                {
                    var stack = new StackTrace();
                    SyrinoLogger.LogWarningFormat(
                            "Attempt to add a callback {0} that is already in the list.\nStackTrace: {1}",
                            key,
                            stack);
                }
            }
        }

        /// <summary>
        /// With a callback given, removes that one listener and drops the key once its list is
        /// empty, so a later single registration succeeds again. Without one, removes every
        /// listener for the key. Unknown or null keys do nothing.
        /// </summary>
        public void RemoveCallback(string key, Action<EventArgs> callback = null)
        {
            if (key == null)
            {
                return;
            }

            lock (_callbacksLock)
            {
                if (_callbacks.ContainsKey(key))
                {
                    if (callback != null)
                    {
                        _callbacks[key].Remove(callback);
                        if (_callbacks[key].Count == 0)
                        {
                            _callbacks.Remove(key);
                        }
                    }
                    else
                    {
                        _callbacks.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Invokes every listener for the key in registration order. It iterates over a copy, so
        /// handlers may add or remove listeners. The lock is held during the calls, but C# locks
        /// are reentrant, so a handler on the same thread can call AddCallback or RemoveCallback
        /// without deadlock.
        /// </summary>
        private void Callback(string key, EventArgs e)
        {
            if (key == null)
            {
                return;
            }

            lock (_callbacksLock)
            {
                if (_callbacks.ContainsKey(key))
                {
                    var array = _callbacks[key].ToArray();
                    foreach (var action in array)
                    {
                        action(e);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a synthetic Pause response with id -1 and runs it directly through
        /// ExecuteResponse. The flag therefore changes immediately, whatever is queued, and
        /// GameRecorder receives it while recording.
        /// </summary>
        public void ChangeDataReceivingState(bool isPaused)
        {
            var fakeIsPauseResponse = new Response(-1,
                                                   FakePauseResponseMessageType,
                                                   new Dictionary<string, object>
                                                   {
                                                           {
                                                                   "isPaused", isPaused
                                                           }
                                                   });
            ExecuteResponse(fakeIsPauseResponse);
        }

        public Zone GetZoneByName(string zoneName)
        {
            return _dataAccessLayer.GetZoneByName(zoneName);
        }

        public List<Player> GetAllPlayers()
        {
            return _dataAccessLayer.GetAllPlayers();
        }

        public Player GetPlayerById(string playerId)
        {
            return _dataAccessLayer.GetPlayerById(playerId);
        }

        /// <summary>
        /// Orders two cards with the ascending trump-left strategy under the current Trump.
        /// </summary>
        public int CompareElements(Element firstElement, Element secondElement)
        {
            var comparer = new AscendingTrumpLeftSortingStrategy();
            return comparer.CompareCards(firstElement, secondElement, Trump);
        }

        public int GetTurnTimeout()
        {
            return _playerTurnTimeout;
        }

        /// <summary>
        /// Resets per-game state. It unsubscribes the tick handler before _playersTime is nulled,
        /// so the handler never sees a null map. It leaves _leavers empty rather than null, clears
        /// the data layer under the current GameId and clears pending moves and the deleted trail.
        /// State and GameId are not touched.
        /// </summary>
        public void ClearData()
        {
            Trump = null;
            ServerTimeTimer.Instance.Elapsed -= OnTimeoutTimerElapsed;
            if (_playersTime != null)
            {
                _playersTime.Clear();
                _playersTime = null;
            }

            _leavers = new List<string>();

            _dataAccessLayer.ClearData(GameId);

            _moveCardController.Clear();

            _deletedPlayers.Clear();
        }

        /// <summary>
        /// Countdown run on each server timer tick, active only in GameStarted or PlayerFinished.
        /// For each player whose timer runs, TimeLeft drops by one and stops at zero: 2 becomes 1,
        /// then 0, then stays 0. _playersTime is not null-checked because the handler is subscribed
        /// only after FinishTableCreation builds the map, and ClearData unsubscribes before
        /// clearing it.
        /// </summary>
        private void OnTimeoutTimerElapsed()
        {
            if (State != MultiplayerGameState.GameStarted && State != MultiplayerGameState.PlayerFinished)
            {
                return;
            }

            foreach (var playerId in _playersTime)
            {
                if (!playerId.Value)
                {
                    continue;
                }

                var player = _dataAccessLayer.GetPlayerById(playerId.Key);
                if (player == null)
                {
                    continue;
                }

                if (player.TimeLeft > 0)
                {
                    player.TimeLeft--;
                }
            }
        }

        /// <summary>
        /// False for unknown ids and before FinishTableCreation has built the timer map.
        /// </summary>
        public bool IsPlayerTimerActive(string playerId)
        {
            return _playersTime != null && _playersTime.ContainsKey(playerId) && _playersTime[playerId];
        }

        /// <summary>
        /// Second half of table setup, run after SetupTable has paused the queue. It builds the
        /// timer map and drops leavers from the data layer. It skips ids still in the deleted
        /// trail, seeds each remaining player's TimeLeft and announces their roles. Then it merges
        /// all server players, subscribes the countdown and sends the local player's actions.
        /// Resuming the queue comes last, so queued responses run against the finished table.
        /// </summary>
        public void FinishTableCreation(GameDataState state, long turnTimeoutCorrection)
        {
            _finishTableCreationTime = DateTime.Now.ToString("HH:mm:ss.fff");
            // The count is only an initial capacity. Leavers and deleted ids get no entry, so
            // later timer messages for them are ignored.
            _playersTime = new Dictionary<string, bool>(state.Players.Count);
            Player currentPlayerInfo = null;

            foreach (var player in state.Players)
            {
                if (IsLeaver(player.Id))
                {
                    _deletedPlayers.Add(new DeletedPlayerInfo(player.Id, "FinishTableCreation-IsLeaver"));
                    _dataAccessLayer.RemovePlayerAsync(player, GameId);
                    continue;
                }

                // A linear search of the trail. A hit means this id was removed since the last
                // ClearData, and it gets no timer entry or role callback.
                bool isFoundDeleted = false;
                foreach (DeletedPlayerInfo deletedPlayer in _deletedPlayers)
                {
                    if (deletedPlayer.PlayerId != player.Id)
                    {
                        continue;
                    }

                    InstanceBase<RemoteLogger>.Instance.LogMessage("finish_table_error",
                                                                   "Trying to update deleted player: " +
                                                                   deletedPlayer.Place,
                                                                   "error");

                    isFoundDeleted = true;
                    break;
                }

                if (isFoundDeleted)
                {
                    continue;
                }

                // A running timer resumes from the server's remaining value minus the correction,
                // divided by 1000 and rounded down. Example: 15500 left with a correction of 700
                // gives floor(14800 / 1000.0) = 14. Other players start at the full timeout with
                // the timer stopped.
                if (state.NeedToStartTimeout.ContainsKey(player.Id) && state.NeedToStartTimeout[player.Id])
                {
                    player.TimeLeft = Math.Floor((state.TurnTimerTimeLeft - turnTimeoutCorrection) / 1000.0);
                    _playersTime.Add(player.Id, true);
                }
                else
                {
                    player.TimeLeft = _playerTurnTimeout;
                    _playersTime.Add(player.Id, false);
                }

                Callback(CallbackType.PlayerRoleChanged + player.Id, new PlayerRoleChangedEventArgs(player));

                // currentPlayerInfo stays null if the local player is absent or skipped above, and
                // the actions callback still fires with null.
                if (player.Id.Equals(PlayerDataStorage.PlayerId))
                {
                    currentPlayerInfo = player;
                }
            }

            // Passes the full server list, including leavers and skipped ids. UpdatePlayers skips
            // only players in the Leave state, and ChangePlayerRoles ignores leavers.
            UpdatePlayers(new Dictionary<string, object>
                          {
                                  {
                                          "Players", state.Players
                                  }
                          });

            // Removing before adding keeps a single subscription when table setup repeats, so the
            // countdown never runs twice per tick.
            ServerTimeTimer.Instance.Elapsed -= OnTimeoutTimerElapsed;
            ServerTimeTimer.Instance.Elapsed += OnTimeoutTimerElapsed;

            Callback(PlayerDataStorage.PlayerId + ActionDescriptionCallbackKey,
                     new PlayerActionsEventArgs(currentPlayerInfo, state.Actions));

            // Resumes the queue that SetupTable paused.
            ChangeDataReceivingState(false);
        }

        /// <summary>
        /// Rebuilds the room for a repeated game from PlayerDataStorage.CurrentRoom with the given
        /// players and no one ready. State is set to FillingRoom first because UpdateRoom ignores
        /// rooms in any other state. The RoomUpdated callback then fires just as for a server
        /// update.
        /// </summary>
        public void ReinitializeOnRepeatGame(List<Player> players)
        {
            var room = new Room(PlayerDataStorage.CurrentRoom)
                       {
                               Players = new List<Player>(players)
                       };
            State = MultiplayerGameState.FillingRoom;
            var responseData = new Dictionary<string, object>
                               {
                                       {
                                               "Room", room
                                       },
                                       {
                                               "ReadyPlayers", new List<Player>()
                                       },
                                       {
                                               "RoomIndex", PlayerDataStorage.RoomIndex
                                       }
                               };
            UpdateRoom(responseData);
        }

        /// <summary>
        /// A null or empty leaver list means nobody has left.
        /// </summary>
        public bool IsLeaver(string playerId)
        {
            if (_leavers == null || _leavers.Count == 0)
            {
                return false;
            }

            return _leavers.Contains(playerId);
        }

        /// <summary>
        /// Entry point for incoming responses. Types in _exceptions run immediately, even while
        /// paused. All others are queued for Update and run in arrival order.
        /// </summary>
        public void CompleteResponse(Response response)
        {
            bool isQueueResponse = !_exceptions.Contains(response.MessageType);

            if (isQueueResponse)
            {
                _responses.Enqueue(response);
            }
            else
            {
                SafeExecuteResponse(response);
            }
        }

        /// <summary>
        /// Runs one response and catches any exception, so one bad message cannot stop Update's
        /// drain loop. The failure is logged locally and reported to GameRecorder with the stack
        /// trace, or with a label naming the message type when the exception has none. When the
        /// remote logger is initialized, it also gets the raw response.
        /// </summary>
        private void SafeExecuteResponse(Response response)
        {
            try
            {
                ExecuteResponse(response);
            }
            catch (Exception exception)
            {
                SyrinoLogger.LogError(exception.ToString());

                string stackTrace = string.IsNullOrEmpty(exception.StackTrace)
                                            ? "ExecuteResponse (" + response.MessageType + ")"
                                            : exception.StackTrace;

                GameRecorder.CriticalError(exception.Message, stackTrace, LogType.Exception);

                if (InstanceBase<RemoteLogger>.IsInitialized)
                {
                    InstanceBase<RemoteLogger>.Instance.LogMessage("multiplayer_model_exception",
                                                                   "Exception: " + exception.Message +
                                                                   "; StackTrace: " + exception.StackTrace +
                                                                   "; Response: " + response.RawResponse);
                }
            }
        }

        /// <summary>
        /// Records the response while recording, then offers it to both dispatchers. The global one
        /// runs first, so auth and pause messages act before the game dispatcher sees the same
        /// message.
        /// </summary>
        private void ExecuteResponse(Response response)
        {
            if (GameRecorder.IsRecord)
            {
                GameRecorder.Push(response);
            }

            ExecuteGlobalResponse(response);
            ExecuteGameResponse(response);
        }

        /// <summary>
        /// Routes table, room and player messages. While the state is Idle or Ended, only
        /// _exceptions types pass, and of those only ActionMessage has a case here. Types without a
        /// case are ignored.
        /// </summary>
        private void ExecuteGameResponse(Response response)
        {
            if ((State == MultiplayerGameState.Ended || State == MultiplayerGameState.Idle)
                && !_exceptions.Contains(response.MessageType))
            {
                return;
            }

            GameRecorder.ValidateResponse(response);

            switch (response.MessageType)
            {
                // Rejoins a running game. SetupTable with isContinue true also reads Leavers and
                // checks whether the local player has already finished.
                case "ContinueGame":
                {
                    SetupTable(response, true);
                    break;
                }
                case "TableSetupFinished":
                {
                    SetupTable(response, false);
                    break;
                }
                case "RoomUpdated":
                {
                    UpdateRoom(response.Data);
                    break;
                }
                case "PlayerAddedToGame":
                {
                    AddNewPlayer(response.Data);
                    break;
                }

                case "ExitRoom":
                {
                    PlayerExitRoom(response.Data);
                    break;
                }

                case "Kicked":
                {
                    KickedFromGame();
                    break;
                }

                case "ReadyToPlay":
                {
                    SetPlayerReadyToPlay(response.Data);
                    break;
                }

                case "UpdatePlayers":
                {
                    UpdatePlayers(response.Data);
                    break;
                }

                case "ResetTurnTimer":
                {
                    ResetPlayerTurnTimer(response.Data);
                    break;
                }
                case "StartTurnTimer":
                {
                    StartPlayerTurnTimer(response.Data);
                    break;
                }
                case "StopTurnTimer":
                {
                    StopPlayerTurnTimer(response.Data);
                    break;
                }

                case "ZonesCreated":
                {
                    CreateZones(response.Data);
                    break;
                }
                case "ZonesRemoved":
                {
                    RemoveZones(response.Data);
                    break;
                }
                // Both types share one handler, and the whole response goes to the move
                // controller.
                case "SubZonesCreated":
                case "SubZonesRemoved":
                {
                    AddChangedSubzones(response);
                    break;
                }
                case "ElementCreated":
                {
                    CreateElement(response.Data);
                    break;
                }
                case "ElementMoved":
                {
                    AddMoveElement(response);
                    break;
                }

                case "UpdateActions":
                {
                    UpdateActions(response.Data);
                    break;
                }

                case "ElementReturned":
                {
                    ReturnElement(response.Data);
                    break;
                }

                case "PlayerRoleChanged":
                {
                    UpdatePlayerRole(response.Data);
                    break;
                }

                case "ActionMessage":
                {
                    ReceiveActionMessage(response.Data);
                    break;
                }

                case "PlayerDisconnected":
                {
                    PlayerDisconnected(response.Data);
                    break;
                }

                case "PlayerContinueGame":
                {
                    PlayerContinueGame(response.Data);
                    break;
                }

                case "LeaveGame":
                {
                    PlayerLeaveGame(response.Data);
                    break;
                }

                case "RoundStarted":
                {
                    StartNewRound(response.Data);
                    break;
                }

                case "RoundEnded":
                {
                    BeginRoundEnding(response.Data);
                    break;
                }

                case "PlayerFinished":
                {
                    PlayerFinished(response.Data);
                    break;
                }

                case "FinishedPlayerLeave":
                {
                    FinishedPlayerLeaveGame(response.Data);
                    break;
                }

                case "GameEnded":
                {
                    EndGame(response.Data);
                    break;
                }
            }
        }

        /// <summary>
        /// Handles messages that do not depend on table state: auth, config, lobby rooms, chips,
        /// profiles, chests, offers, server errors and pause. Returns false only for types with no
        /// case here.
        /// </summary>
        private bool ExecuteGlobalResponse(Response response)
        {
            switch (response.MessageType)
            {
                case "ReferralCode":
                {
                    ObtainReferralCode(response);
                    break;
                }
                case "LoadConfig":
                {
                    CompleteLoadConfig(response.Data);
                    break;
                }
                case "RegistrationCompleted":
                {
                    CompleteRegistration(response.Data);
                    break;
                }
                case "AuthorizationCompleted":
                {
                    CompleteAuthorization(response.Data);
                    break;
                }
                case "TokenRefreshed":
                {
                    CompleteTokenRefresh(response.Data);
                    break;
                }

                case "NoGameToContinue":
                {
                    NoGameToContinue();
                    break;
                }

                case "ChipsUpdated":
                {
                    UpdateChipsAmount(response.Data);
                    break;
                }

                case "GetStatistics":
                {
                    UpdateStatistics(response.Data);
                    break;
                }

                case "GetRooms":
                {
                    GetRooms(response.Data);
                    break;
                }
                case "LobbyRoomCreated":
                {
                    AddNewRoom(response.Data);
                    break;
                }
                case "LobbyRoomDeleted":
                {
                    RemoveRoom(response.Data);
                    break;
                }
                case "LobbyRoomPlayerAdded":
                {
                    AddPlayerToLobbyRoom(response.Data);
                    break;
                }
                case "LobbyRoomPlayerLeave":
                {
                    RemovePlayerFromLobbyRoom(response.Data);
                    break;
                }
                case "LobbyRoomAllSlotsAreOccupied":
                {
                    HideLobbyRoomWithOccupiedSlots(response.Data);
                    break;
                }
                case "LobbyRoomFreeSlotsAppeared":
                {
                    ShowLobbyRoomWithFreeSlots(response.Data);
                    break;
                }
                case "ReturnToRoom":
                {
                    ReturnToRoom(response.Data);
                    break;
                }

                case "ActivateFreeAdvChips":
                {
                    FreeAdvChipsActivated(response.Data);
                    break;
                }

                case "ActivateBankruptChips":
                {
                    BankruptChipsActivated(response.Data);
                    break;
                }

                case "IncreasePrize":
                {
                    PrizeIncreased(response.Data);
                    break;
                }

                case "ServerError":
                {
                    ParseError(response.Data);
                    break;
                }

                case "GetLeaderboard":
                {
                    Callback("GetLeaderboard", new GetLeaderboardEventArg(response.Data));
                    break;
                }

                case "IsAbused":
                {
                    Callback("IsAbused", new UpdateAbusedEventArgs(response.Data));
                    break;
                }

                case "GetLadderLeaderboard":
                {
                    Callback("GetLadderLeaderboard", new LadderStateEventArds(response.Data));
                    break;
                }

                // The Guid constructor throws on a malformed id; SafeExecuteResponse then logs the
                // exception.
                case "NoticeProcessed":
                {
                    Callback("NoticeProcessed",
                             new NoticeProcessedEventArgs(new Guid(response.Data["Id"].ToString())));
                    break;
                }

                case "PlayerNotifications":
                {
                    Callback("PlayerNotifications", new GetNotificationsEventArgs(response.Data));
                    break;
                }

                case "OpenChest":
                {
                    OpenChest(response);
                    break;
                }
                // The casts here and below expect values already deserialized into these types. A
                // mismatch throws InvalidCastException, which SafeExecuteResponse catches.
                case "GetProfileCollectionsInfo":
                {
                    SyrinoLogger.Log("GetProfileCollectionsInfo: " + response.RawResponse);
                    ProfileCollectionsInfo collections =
                            (ProfileCollectionsInfo)response.Data["CollectionsInfo"];
                    Callback("GetProfileCollectionsInfo", new GetProfileCollectionsInfoEventArgs(collections));
                    break;
                }
                case "AddChest":
                {
                    // A null newChests value becomes an empty array, so listeners never get null.
                    object chestsData = response.Data["newChests"];
                    NewChest[] newChests = chestsData != null ? (NewChest[])chestsData : new NewChest[]
                                                                                         {
                                                                                         };
                    Callback("ChestsAdded", new ChestsAddedEventArgs(newChests));
                    break;
                }

                case "UpdateIDFA":
                {
                    Callback("UpdateIDFA", System.EventArgs.Empty);
                    break;
                }
                case "UpdateDeviceData":
                {
                    Callback("UpdateDeviceData", System.EventArgs.Empty);
                    break;
                }
                case "ChangeName":
                {
                    Callback("ChangeName", new SuccessEventArgs((bool)response.Data["success"]));
                    break;
                }
                case "PurchaseCompleted":
                {
                    Callback("PurchaseCompleted",
                             new PurchaseCompletedEventArgs((bool)response.Data["success"],
                                                            response.Data["purchaseId"].ToString()));
                    break;
                }
                // On success, the key carries the profile's player id, so only listeners for that
                // player are called. On failure, no callback fires and the case is only logged
                // remotely.
                case "GetPlayerProfile":
                {
                    if ((bool)response.Data["success"])
                    {
                        var profileUserInfoEventArgs =
                                new ProfileUserInfoEventArgs((ProfileUserInfo)response.Data["profile"]);
                        Callback("GetPlayerProfile_" + profileUserInfoEventArgs.UserInfo.PlayerId,
                                 profileUserInfoEventArgs);
                    }
                    else
                    {
                        InstanceBase<RemoteLogger>.Execute(() =>
                                                               {
                                                                   InstanceBase<RemoteLogger>.Instance
                                                                           .LogMessage("response_failed",
                                                                                       "Failed: GetPlayerProfile");
                                                               });
                    }
                    break;
                }
                // The only place the pause flag changes. The timestamps are kept for GetDataState.
                case FakePauseResponseMessageType:
                {
                    var isPausedValue = (bool)response.Data["isPaused"];
                    SyrinoLogger.Log("MultiplayerModel::Set responses on pause: " + isPausedValue);
                    _isDataReceivingPaused = isPausedValue;

                    if (_isDataReceivingPaused)
                    {
                        _lastTimeDataPaused = DateTime.Now.ToString("HH:mm:ss.fff");
                    }
                    else
                    {
                        _lastTimeDataRemovedFromPause = DateTime.Now.ToString("HH:mm:ss.fff");
                    }

                    break;
                }
                case "UpdateOffers":
                {
                    Callback("UpdateOffers", new UpdateOffersEventArgs(response));
                    break;
                }
                case "AuthError":
                {
                    Callback("AuthError", new AuthErrorEventArgs(response));
                    break;
                }
                case "Authorization":
                {
                    Callback("Authorization", new ExtendedRegistrationEventArgs(response));
                    break;
                }
                case "BindProvider":
                {
                    Callback("BindProvider", new BindProviderEventArgs(response));
                    break;
                }
                case "SwitchAccount":
                {
                    Callback("SwitchAccount", new SwitchAccountEventArgs(response));
                    break;
                }

                default:
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// as yields null when Configs holds another type, and listeners then receive null.
        /// </summary>
        private void CompleteLoadConfig(Dictionary<string, object> data)
        {
            var configs = data["Configs"] as Dictionary<string, JArray>;
            Callback("LoadConfig", new LoadConfigEventArgs(configs));
        }

        /// <summary>
        /// Login falls back to a translated default name, and a missing IsAlreadyRegistered counts
        /// as true. Access, Refresh and PlayerId are required; if one is missing, the dictionary
        /// indexer throws KeyNotFoundException, which SafeExecuteResponse catches.
        /// </summary>
        private void CompleteRegistration(Dictionary<string, object> data)
        {
            var playerName = data.ContainsKey("Login")
                                     ? data["Login"].ToString()
                                     : ResourcesService.Translate("DEFAULT_PLAYER_NAME");
            var isAlreadyRegistered = !data.ContainsKey("IsAlreadyRegistered") || (bool)data["IsAlreadyRegistered"];
            var info = new AuthPlayerInfo(data);
            Callback("Register",
                     new RegisterEventArgs(data["Access"].ToString(),
                                           data["Refresh"].ToString(),
                                           data["PlayerId"].ToString(),
                                           playerName,
                                           isAlreadyRegistered,
                                           info));
        }

        /// <summary>
        /// Name falls back to a translated default, RoomId and GameId to empty strings and
        /// IsUnopenedChests to false. Id is required.
        /// </summary>
        private void CompleteAuthorization(Dictionary<string, object> data)
        {
            SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + ": CompleteAuthorization");

            try
            {
                var name = data.ContainsKey("Name")
                                   ? data["Name"].ToString()
                                   : ResourcesService.Translate("DEFAULT_PLAYER_NAME");
                var roomId = data.ContainsKey("RoomId") ? data["RoomId"].ToString() : string.Empty;
                var gameId = data.ContainsKey("GameId") ? data["GameId"].ToString() : string.Empty;
                var isUnopenedChests = data.ContainsKey("IsUnopenedChests") && (bool)data["IsUnopenedChests"];
                var info = new AuthPlayerInfo(data);
                Callback("Authorize",
                         new AuthorizeEventArgs(data["Id"].ToString(),
                                                name,
                                                roomId,
                                                gameId,
                                                isUnopenedChests,
                                                info));
            }
            catch (Exception)
            {
                // Any exception from the try lands here, including one thrown by an Authorize
                // listener, since Callback runs listeners inside the try. The message lists which
                // of the nine expected keys are absent. Example: with Id and Chips missing, it
                // reads not found "Id, Chips", because trimming two characters removes the
                // trailing comma and space. If no listed key is absent, it reads not found "".
                var errorKey = new StringBuilder("not found \"");
                string[] keys =
                        {
                                "Id",
                                "Name",
                                "Chips",
                                "GameId",
                                "IsBonusActive",
                                "BonusDay",
                                "CurrentServerTime",
                                "LastFreeAdvChipsActivationTime",
                                "BunkruptChipsActivations"
                        };
                var count = 0;
                foreach (string key in keys)
                {
                    if (data.ContainsKey(key))
                    {
                        continue;
                    }

                    count++;
                    errorKey.Append(key);
                    errorKey.Append(", ");
                }

                if (count > 0)
                {
                    errorKey.Length -= 2;
                }

                errorKey.Append("\"");
                InstanceBase<RemoteLogger>.Instance.LogMessage("auth_error",
                                                               "Key not found: " + errorKey);
            }
        }

        private void CompleteTokenRefresh(Dictionary<string, object> data)
        {
            Callback("UpdateToken", new TokenUpdatedEventArgs(data["Access"].ToString()));
        }

        /// <summary>
        /// The unboxing cast requires Chips to be stored as a long; a boxed int would throw.
        /// </summary>
        private void UpdateChipsAmount(Dictionary<string, object> data)
        {
            Callback("UpdateChipsAmount", new UpdateChipsAmountEventArgs((long)data["Chips"]));
        }

        /// <summary>
        /// Statistics for every player fire a key with that player's id appended. Only the local
        /// player's statistics also update StatisticsUpdater and PlayerDataStorage.LastStatistics.
        /// </summary>
        private void UpdateStatistics(Dictionary<string, object> data)
        {
            var statistics = data["Statistics"] as Statistics;
            var playerId = data["PlayerId"].ToString();
            var args = new UpdateStatisticsEventArgs(statistics);

            if (playerId == PlayerDataStorage.PlayerId)
            {
                StatisticsUpdater.UpdateStatistics(this, args);

                PlayerDataStorage.LastStatistics = statistics;
            }

            Callback("StatisticsUpdated" + playerId, args);
        }

        /// <summary>
        /// Syncs the model's players to the room, only while the state is FillingRoom and a Room
        /// key is present. Model players missing from the room are announced with ExitRoom, added
        /// to the deleted trail and removed. Known room players are updated and new ones added.
        /// Example: a model holding A and B and a room holding B and C removes A, updates B and
        /// adds C.
        /// </summary>
        private void UpdateRoom(Dictionary<string, object> data, string callbackKey = "RoomUpdated")
        {
            if (!data.ContainsKey("Room") || State != MultiplayerGameState.FillingRoom)
            {
                return;
            }

            var room = data["Room"] as Room;
            List<Player> modelPlayers = GetAllPlayers();
            if (room != null)
            {
                // remove players
                foreach (Player player in modelPlayers)
                {
                    if (!room.Players.Any(p => p.Id.Equals(player.Id)))
                    {
                        Callback("ExitRoom", new PlayerExitFromRoomEventArgs(player.Id, player.Name));

                        _deletedPlayers.Add(new DeletedPlayerInfo(player.Id, "UpdateRoom-NotFound"));
                        _dataAccessLayer.RemovePlayerAsync(player, GameId);
                    }
                }

                foreach (Player player in room.Players)
                {
                    if (modelPlayers.Any(p => p.Id.Equals(player.Id)))
                    {
                        _dataAccessLayer.UpdatePlayerAsync(player, GameId, "UpdateRoom");
                    }
                    else
                    {
                        // The add is asynchronous, and only a confirmed add clears the id from the
                        // deleted trail. A player who left and rejoined is then not skipped by
                        // FinishTableCreation.
                        _dataAccessLayer.AddPlayerAsync(player, GameId).then(new CallbackListener<bool>(isAdded =>
                                                                                               {
                                                                                                   if (isAdded)
                                                                                                   {
                                                                                                       _deletedPlayers.RemoveAll(v => v.PlayerId == player.Id);
                                                                                                   }
                                                                                               }));
                    }
                }

                // Fires under callbackKey, which is RoomUpdated or, from ReturnToRoom,
                // ReturnToRoom. ReadyPlayers and RoomIndex must be present. ReadyPlayers becomes
                // null if its value is not a List<Player>.
                Callback(callbackKey,
                         new RoomUpdatedEventArgs(room,
                                                  data["ReadyPlayers"] as List<Player>,
                                                  (int)data["RoomIndex"]));
            }
            else
            {
                InstanceBase<RemoteLogger>.Instance.LogMessage("update_room_error", "Room is null!");
            }
        }

        private void GetRooms(Dictionary<string, object> data)
        {
            Callback("GetRooms", new GetRoomsEventArgs(data["Rooms"] as List<Room>));
        }

        /// <summary>
        /// Ignores the message unless Room holds a Room object.
        /// </summary>
        private void AddNewRoom(Dictionary<string, object> data)
        {
            if (!data.ContainsKey("Room") || !(data["Room"] is Room))
            {
                return;
            }

            Callback("LobbyRoomChanged", new LobbyRoomCreatedEventArgs(data["Room"] as Room));
        }

        private void RemoveRoom(Dictionary<string, object> data)
        {
            Callback("LobbyRoomChanged", new LobbyRoomDeletedEventArgs(data["RoomId"].ToString()));
        }

        private void AddPlayerToLobbyRoom(Dictionary<string, object> data)
        {
            Callback("LobbyRoomChanged",
                     new LobbyRoomPlayerAddedEventArgs(data["RoomId"].ToString(), data["Player"] as Player));
        }

        private void RemovePlayerFromLobbyRoom(Dictionary<string, object> data)
        {
            Callback("LobbyRoomChanged",
                     new LobbyRoomPlayerLeaveEventArgs(data["RoomId"].ToString(),
                                                       data["PlayerId"].ToString()));
        }

        private void HideLobbyRoomWithOccupiedSlots(Dictionary<string, object> data)
        {
            Callback("LobbyRoomChanged",
                     new LobbyRoomAllSlotsAreOccupiedEventArgs(data["RoomId"].ToString()));
        }

        private void ShowLobbyRoomWithFreeSlots(Dictionary<string, object> data)
        {
            Callback("LobbyRoomChanged",
                     new LobbyRoomFreeSlotsAppearedEventArgs(data["RoomId"].ToString()));
        }

        /// <summary>
        /// Requires both a Room and a Player object. Everything else waits for the data layer to
        /// confirm the add: the callback, replacing PlayerDataStorage.CurrentRoom with the received
        /// room, and clearing the id from the deleted trail.
        /// </summary>
        private void AddNewPlayer(Dictionary<string, object> data)
        {
            SyrinoLogger.Log("MultiplayerModel::AddNewPlayer");
            if (!(data["Room"] is Room) || !(data["Player"] is Player))
            {
                return;
            }

            var player = (Player)data["Player"];
            var room = (Room)data["Room"];
            _dataAccessLayer.AddPlayerAsync(player, GameId).then(new CallbackListener<bool>(isAdded =>
                                                                   {
                                                                       if (isAdded)
                                                                       {
                                                                           SyrinoLogger.Log("MultiplayerModel::AddNewPlayer player added");

                                                                           Callback("NewPlayerAddedToRoom",
                                                                                    new NewPlayerAddedToRoomEventArgs(
                                                                                            player,
                                                                                            room));
                                                                           PlayerDataStorage.CurrentRoom = room;
                                                                           
                                                                           _deletedPlayers.RemoveAll(v => v.PlayerId == player.Id);
                                                                       }
                                                                   }));
        }

        private void KickedFromGame()
        {
            Callback("KickedFromGame", System.EventArgs.Empty);
        }

        private void SetPlayerReadyToPlay(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();

            Callback("PlayerReady", new PlayerIsReadyToPlayEventArgs(playerId));
        }

        /// <summary>
        /// Removes a known player and records the removal in the trail. The ExitRoom callback fires
        /// for unknown ids too, with an empty name.
        /// </summary>
        private void PlayerExitRoom(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();
            Player deletedPlayer = GetPlayerById(playerId);
            string playerName = string.Empty;
            if (deletedPlayer != null)
            {
                playerName = deletedPlayer.Name;

                _deletedPlayers.Add(new DeletedPlayerInfo(deletedPlayer.Id, "PlayerExitRoom"));
                _dataAccessLayer.RemovePlayerAsync(deletedPlayer, GameId);
            }

            Callback("ExitRoom", new PlayerExitFromRoomEventArgs(playerId, playerName));
        }

        /// <summary>
        /// First half of table setup. It snapshots the response for logs, announces the start,
        /// moves to GameStarted and pauses the queue, so later responses wait for
        /// FinishTableCreation. It then rebuilds the trump, round, timeout, players and zones from
        /// the received state, and fires the finish callback.
        /// </summary>
        private void SetupTable(Response response, bool isContinue)
        {
            _tableState = new JObject
                          {
                                  {
                                          "time", DateTime.Now.ToString("HH:mm:ss.fff")
                                  },
                                  {
                                          "isContinue", isContinue.ToString()
                                  },
                                  {
                                          "state", response.RawResponse
                                  },
                          };

            Dictionary<string, object> data = response.Data;

            Callback("TableSetupBegin", new TableSetupBeginEventArgs(isContinue));

            State = MultiplayerGameState.GameStarted;

            // Takes effect immediately. Update's loop sees the flag after this response and stops
            // draining.
            ChangeDataReceivingState(true);

            _moveCardController.Clear();

            // GameId still holds the previous game at this point, so this clears the previous
            // game's data.
            _dataAccessLayer.ClearData(GameId);

            var gameState = data["State"] as GameDataState;

            SyrinoLogger.Log(isContinue ? "SetupTable: game continues" : "SetupTable: new game started");

            GameId = gameState.GameId;
            Trump = gameState.Trump;
            Round = gameState.CurrentRound;
            _playerTurnTimeout = gameState.TurnTimeout;

            _dataAccessLayer.AddGameData("Trump", gameState.Trump, GameId);

            // Removes from the data layer any stored player, matched by Id, who is absent from the
            // server's list.
            CheckForRedundantPlayers(_dataAccessLayer.GetAllPlayers(), gameState.Players);

            if (isContinue)
            {
                if (data.ContainsKey("Leavers"))
                {
                    // This path expects Leavers as a List<string>. Any other type leaves _leavers
                    // null, which IsLeaver treats as no leavers.
                    _leavers = data["Leavers"] as List<string>;
                }
                
                // Check for players that already finished the game and then relogged; if there are such ones we should stop
                // all requests and processes and wait details from the server

                foreach (Player player in gameState.Players)
                {
                    if (player.IsEnded && player.Id == PlayerDataStorage.PlayerId)
                    {
                        State = MultiplayerGameState.PlayerFinished;
                        break;
                    }
                }
            }

            UpdatePlayers(new Dictionary<string, object>
                          {
                                  {
                                          "Players", gameState.Players
                                  }
                          });

            _dataAccessLayer.UpdateZones(gameState.Zones);

            // Falls back to the local server clock when the response has no Time. A Time that is
            // present must be a boxed long.
            long serverTime = ServerTimeTimer.Instance.CurrentUnixTime;
            if (data.ContainsKey("Time"))
            {
                serverTime = (long)data["Time"];
            }

            Callback(CallbackType.TableSetupFinished,
                     new TableSetupFinishedEventArgs(gameState, isContinue, serverTime));
        }

        /// <summary>
        /// A nested search of stored players against server players, matched by Id only.
        /// </summary>
        private void CheckForRedundantPlayers(List<Player> modelPlayers, List<Player> serverPlayers)
        {
            foreach (Player player in modelPlayers)
            {
                var isFound = false;
                foreach (Player serverPlayer in serverPlayers)
                {
                    if (!serverPlayer.Id.Equals(player.Id))
                    {
                        continue;
                    }

                    isFound = true;
                    break;
                }

                if (!isFound)
                {
                    _dataAccessLayer.RemovePlayerAsync(player, GameId);
                }
            }
        }

        private void NoGameToContinue()
        {
            Callback("NoGameToContinue", System.EventArgs.Empty);
        }

        /// <summary>
        /// Zones must be a List&lt;Zone&gt;. Each zone is added asynchronously under GameId.
        /// </summary>
        private void CreateZones(Dictionary<string, object> data)
        {
            var zones = data["Zones"] as List<Zone>;
            // ReSharper disable once PossibleNullReferenceException
            foreach (Zone zone in zones)
            {
                _dataAccessLayer.AddZoneAsync(zone, GameId);
            }
        }

        /// <summary>
        /// Deletes each listed zone by name under GameId.
        /// </summary>
        private void RemoveZones(Dictionary<string, object> data)
        {
            var zones = data["Zones"] as List<Zone>;
            // ReSharper disable once PossibleNullReferenceException
            foreach (Zone zone in zones)
            {
                _dataAccessLayer.DeleteZoneAsync(zone.Name, GameId);
            }
        }

        private void AddChangedSubzones(Response response)
        {
            StartCoroutine(AddSubzoneCoroutine(response));
        }

        /// <summary>
        /// Subzone changes tagged with a round wait, one frame at a time, until Round equals that
        /// round. Untagged changes go to the controller at once. Example: with Round at 2, a change
        /// for round 3 stays pending until RoundStarted sets Round to 3.
        /// </summary>
        private IEnumerator AddSubzoneCoroutine(Response response)
        {
            if (!response.Data.ContainsKey("Round"))
            {
                _moveCardController.AddSubzoneChanging(response);
                yield break;
            }

            var subzoneRound = (int)response.Data["Round"];
            while (subzoneRound != Round)
            {
                yield return null;
            }

            _moveCardController.AddSubzoneChanging(response);
        }

        /// <summary>
        /// Elements for an unknown zone are dropped without notice. Otherwise the element is added
        /// straight to the zone object returned by the data layer and then announced.
        /// </summary>
        private void CreateElement(Dictionary<string, object> data)
        {
            Zone zone = GetZoneByName(data["ZoneName"].ToString());

            if (zone == null)
            {
                return;
            }

            var element = data["Element"] as Element;
            zone.Elements.Add(element);
            Callback(CallbackType.ElementCreated, new ElementCreatedEventArgs(zone.Name, element));
        }

        /// <summary>
        /// Keeps the raw message and its time for GetDataState, then hands the response to the move
        /// controller. BeginRoundEndingCoroutine waits on that controller's IsResponsesProcessing.
        /// </summary>
        private void AddMoveElement(Response response)
        {
            _lastMovedCard = new JObject
                             {
                                     {
                                             "time", DateTime.Now.ToString("HH:mm:ss.fff")
                                     },
                                     {
                                             "moveData", response.RawResponse
                                     }
                             };
            _moveCardController.AddCardMoving(response);
        }

        /// <summary>
        /// A returned element is announced with moved-event args carrying ZoneFrom, ZoneTo and
        /// Author as sent. No zone is changed here.
        /// </summary>
        private void ReturnElement(Dictionary<string, object> data)
        {
            var e = new ElementMovedEventArgs(data["ZoneFrom"].ToString(),
                                              data["ZoneTo"].ToString(),
                                              data["Element"] as Element,
                                              data["Author"].ToString());
            Callback(CallbackType.ElementReturned, e);
        }

        /// <summary>
        /// Timer messages apply only to ids registered in FinishTableCreation. A reset restores the
        /// full timeout and leaves the running flag unchanged.
        /// </summary>
        private void ResetPlayerTurnTimer(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();

            if (_playersTime == null || !_playersTime.ContainsKey(playerId))
            {
                return;
            }

            Player player = _dataAccessLayer.GetPlayerById(playerId);
            if (player != null)
            {
                player.TimeLeft = _playerTurnTimeout;
            }
        }

        /// <summary>
        /// Marks the timer as running so OnTimeoutTimerElapsed counts it down, then notifies
        /// listeners.
        /// </summary>
        private void StartPlayerTurnTimer(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();

            if (_playersTime == null || !_playersTime.ContainsKey(playerId))
            {
                return;
            }

            _playersTime[playerId] = true;

            Callback("PlayerTimerStarted", new StringDataEventArgs(playerId));
        }

        /// <summary>
        /// Stops the countdown. TimeLeft keeps its value and no callback fires.
        /// </summary>
        private void StopPlayerTurnTimer(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();

            if (_playersTime == null || !_playersTime.ContainsKey(playerId))
            {
                return;
            }

            _playersTime[playerId] = false;
        }

        /// <summary>
        /// Merges a server player list. An optional Leavers value, expected as a string[], replaces
        /// _leavers. Players in the Leave state are skipped. Unknown players are cloned and added
        /// asynchronously, known ones are updated from the server object, and roles are applied
        /// unless the player has ended.
        /// </summary>
        private void UpdatePlayers(Dictionary<string, object> data)
        {
            if (data.ContainsKey("Leavers"))
            {
                var leavers = data["Leavers"] as string[];
                _leavers = new List<string>(leavers);
            }

            foreach (var lp in (List<Player>)data["Players"])
            {
                if (lp.State == StateType.Leave)
                {
                    continue;
                }

                Player player = GetPlayerById(lp.Id);

                if (player == null)
                {
                    // The clone, not the server list entry, is what gets stored.
                    player = lp.Clone();
                    _dataAccessLayer.AddPlayerAsync(player, GameId).then(new CallbackListener<bool>(isAdded =>
                                                                                           {
                                                                                               if (isAdded)
                                                                                               {
                                                                                                   _deletedPlayers.RemoveAll(v => v.PlayerId == player.Id);
                                                                                               }
                                                                                           }));
                }
                else
                {
                    _dataAccessLayer.UpdatePlayerAsync(lp, GameId, "UpdatePlayers");
                }

                // Ended players keep their last roles.
                if (!lp.IsEnded)
                {
                    ChangePlayerRoles(player.Id, lp.Roles);
                }
            }
        }

        /// <summary>
        /// Sends the local player's new action list under that player's action key. The player is
        /// null if the local player is not stored.
        /// </summary>
        private void UpdateActions(Dictionary<string, object> data)
        {
            Player player = GetPlayerById(PlayerDataStorage.PlayerId);
            Callback(PlayerDataStorage.PlayerId + ActionDescriptionCallbackKey,
                     new PlayerActionsEventArgs(player, data["Actions"] as logic.List<ActionDescription>));
        }

        private void UpdatePlayerRole(Dictionary<string, object> data)
        {
            var player = (Player)data["Player"];
            ChangePlayerRoles(player.Id, player.Roles);
        }

        /// <summary>
        /// Replaces a player's roles and fires that player's role-changed key; leavers are ignored.
        /// An unknown player asking for the Spectator role is ignored without notice. Any other
        /// unknown player is reported remotely with the id, the GetDataState snapshot and the
        /// deleted trail, and a recorder log is forced.
        /// </summary>
        private void ChangePlayerRoles(string playerId, List<string> roles)
        {
            if (IsLeaver(playerId)) 
            {
                return;
            }

            Player player = GetPlayerById(playerId);

            if (player == null)
            {
                if (roles.Contains(RoleType.Spectator))
                {
                    return;
                }

                var deletedPlayersArray = new JArray();
                foreach (DeletedPlayerInfo playerInfo in _deletedPlayers)
                {
                    deletedPlayersArray.Add(playerInfo.PlayerId + ": " + playerInfo.Place + ",");
                }

                var playerErrorInfo = new JObject
                                      {
                                              {
                                                      "error", "Player not found"
                                              },
                                              {
                                                      "playerId", playerId
                                              },
                                              {
                                                      "multiplayerData", GetDataState()
                                              },
                                              {
                                                      "deletedPlayers", deletedPlayersArray
                                              }
                                      };
                InstanceBase<RemoteLogger>.Instance.LogMessage("change_player_state_error",
                                                               playerErrorInfo.ToString());

                GameRecorder.SendLogForce(new Exception($"Can't change player state"));
                
                return;
            }

            // The list is cleared and refilled in place, so every holder of this Roles list sees
            // the new roles.
            player.Roles.Clear();
            player.Roles.AddRange(roles);

            // Spectators show no remaining turn time.
            if (player.Roles.Contains(RoleType.Spectator))
            {
                player.TimeLeft = 0;
            }

            Callback(CallbackType.PlayerRoleChanged + player.Id, new PlayerRoleChangedEventArgs(player));
        }

        /// <summary>
        /// Messages from senders not in the model are dropped. The text is uppercased and tagged
        /// with the current Round. ActionMessage is in _exceptions, so this runs even while paused
        /// or after the game has ended.
        /// </summary>
        private void ReceiveActionMessage(Dictionary<string, object> data)
        {
            Player sender = GetPlayerById(data["Sender"].ToString());

            if (sender != null)
            {
                Callback(CallbackType.MessageSended,
                         new SendMessageEventArgs(sender, data["ActionMessage"].ToString().ToUpper(), Round));
            }
        }

        private void PlayerDisconnected(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();
            Callback("PlayerDisconnected", new StringDataEventArgs(playerId));
        }

        private void PlayerContinueGame(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();
            Callback("PlayerContinueGame", new StringDataEventArgs(playerId));
        }

        /// <summary>
        /// Fires the leave callback before requesting removal, so handlers can still look the
        /// player up. A surrendering player stays in the model. IsSurrender must be present as a
        /// bool.
        /// </summary>
        private void PlayerLeaveGame(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();
            Callback(CallbackType.PlayerLeaveTheGame, new StringDataEventArgs(playerId));

            Player deletedPlayer = GetPlayerById(playerId);

            if (deletedPlayer != null && !(bool)data["IsSurrender"])
            {
                _deletedPlayers.Add(new DeletedPlayerInfo(deletedPlayer.Id, "PlayerLeaveGame"));
                _dataAccessLayer.RemovePlayerAsync(deletedPlayer, GameId);
            }
        }

        /// <summary>
        /// Adds the id to _leavers, which makes IsLeaver true for it, so ChangePlayerRoles and
        /// GetPlayersExceptLeavers skip the player. The player stays in the data layer and is only
        /// noted in the deleted trail.
        /// </summary>
        private void FinishedPlayerLeaveGame(Dictionary<string, object> data)
        {
            var playerId = data["PlayerId"].ToString();

            if (_leavers == null)
            {
                _leavers = new List<string>();
            }

            _leavers.Add(playerId);

            Callback("FinishedPlayerLeave", new StringDataEventArgs(playerId));

            Player deletedPlayer = GetPlayerById(playerId);
            if (deletedPlayer != null && !string.IsNullOrEmpty(playerId))
            {
                _deletedPlayers.Add(new DeletedPlayerInfo(deletedPlayer.Id, "FinishedPlayerLeaveGame"));
            }
        }

        /// <summary>
        /// Updating Round releases subzone coroutines that are waiting for this round.
        /// </summary>
        private void StartNewRound(Dictionary<string, object> data)
        {
            SyrinoLogger.Log("Round: " + data["Round"]);
            Round = (int)data["Round"];
        }

        /// <summary>
        /// Holds the RoundEnded callback until the move controller reports that no responses are in
        /// progress, checking once per frame, so listeners see the round end only after the pending
        /// moves.
        /// </summary>
        private void BeginRoundEnding(Dictionary<string, object> data)
        {
            var reason = data["Reason"].ToString();
            StartCoroutine(BeginRoundEndingCoroutine(new StringDataEventArgs(reason)));
        }

        private IEnumerator BeginRoundEndingCoroutine(StringDataEventArgs args)
        {
            while (_moveCardController.IsResponsesProcessing)
            {
                yield return null;
            }

            Callback(CallbackType.RoundEnded, args);
        }

        /// <summary>
        /// Only the local player's finish changes State. AdditionalChips defaults to 0 and Chips to
        /// -1 when absent. Chips are converted to double for the event's nullable argument.
        /// </summary>
        private void PlayerFinished(Dictionary<string, object> data)
        {
            var playerInfo = (FinishedPlayerInfo)data["FinishedPlayer"];

            if (playerInfo.Id == PlayerDataStorage.PlayerId)
            {
                State = MultiplayerGameState.PlayerFinished;
            }

            var additionalChips = 0;
            if (data.ContainsKey("AdditionalChips"))
            {
                additionalChips = (int)data["AdditionalChips"];
            }

            var chips = -1L;
            if (data.ContainsKey("Chips"))
            {
                chips = (long)data["Chips"];
            }

            Callback(CallbackType.PlayerFinishedGame,
                     new PlayerFinishedGameEventArgs(playerInfo, additionalChips, (haxe.lang.Null<double>)(double)chips));
        }

        /// <summary>
        /// Zeroes every registered timer, clears Trump and moves to Ended, so ExecuteGameResponse
        /// drops all but _exceptions types. It also pauses the queue, and queued responses stay
        /// pending until receiving is resumed. The result callback fires last.
        /// </summary>
        private void EndGame(Dictionary<string, object> data)
        {
            UnityEngine.Debug.Log("EndGame");

            if (_playersTime != null)
            {
                foreach (var playerId in _playersTime)
                {
                    Player player = _dataAccessLayer.GetPlayerById(playerId.Key);
                    if (player != null)
                    {
                        player.TimeLeft = 0;
                    }
                }
            }

            Trump = null;
            State = MultiplayerGameState.Ended;
            ChangeDataReceivingState(true);

            Callback(CallbackType.GameEnded,
                     new GameEndedEventArgs(data["Reason"].ToString(),
                                            data["FinishedPlayersInfo"] as logic.List<FinishedPlayerInfo>));
        }

        /// <summary>
        /// CurrentServerTime and AdvViewsWithoutTimeout default to 0, while LastActivationTime is
        /// required.
        /// </summary>
        private void FreeAdvChipsActivated(Dictionary<string, object> data)
        {
            long currentServerTime = 0;
            if (data.ContainsKey("CurrentServerTime"))
            {
                currentServerTime = (long)data["CurrentServerTime"];
            }

            var viewsWhitoutTimeout = 0;
            if (data.ContainsKey("AdvViewsWithoutTimeout"))
            {
                viewsWhitoutTimeout = (int)data["AdvViewsWithoutTimeout"];
            }

            Callback("FreeAdvChipsActivated",
                     new ChipsActivatedEventArgs((long)data["LastActivationTime"], currentServerTime,
                                                 viewsWhitoutTimeout));
        }

        private void BankruptChipsActivated(Dictionary<string, object> data)
        {
            Callback("BankruptChipsActivated",
                     new BankruptChipsActivatiedEventArgs((int)data["Activations"]));
        }

        /// <summary>
        /// When values are missing, the prize counts as not activated and the next activation time
        /// is 0.
        /// </summary>
        private void PrizeIncreased(Dictionary<string, object> data)
        {
            var nextActivationDate = data.ContainsKey("nextActivationTime")
                                             ? (long)data["nextActivationTime"]
                                             : 0;
            var isActivated = data.ContainsKey("isActivated") && (bool)data["isActivated"];

            Callback("IncreasePrize", new IncreasePrizeEventArgs(isActivated, nextActivationDate));
        }

        /// <summary>
        /// Analytics get an event only on success, while listeners get the args either way.
        /// </summary>
        private void ObtainReferralCode(Response response)
        {
            var referralCodeArgs = new CompleteEventArgs(response);

            if (referralCodeArgs.IsSuccess)
            {
                InstanceBase<AnalyticsManager>.Execute(InstanceBase<AnalyticsManager>.Instance
                                                               .SendSuccessReferralCode);
            }

            Callback("ReferralCode", referralCodeArgs);
        }

        /// <summary>
        /// An Error becomes a ReturnToRoom callback with a null room, no players and index 0.
        /// Otherwise UpdateRoom handles the data, which does nothing unless State is FillingRoom.
        /// </summary>
        private void ReturnToRoom(Dictionary<string, object> data)
        {
            if (data.ContainsKey("Error"))
            {
                SyrinoLogger.LogError("Return to room error: " + data["Error"]);
                Callback("ReturnToRoom",
                         new RoomUpdatedEventArgs(null, new List<Player>(), 0));
            }
            else
            {
                UpdateRoom(data, "ReturnToRoom");
            }
        }

        /// <summary>
        /// On error, only a remote log is written and no OpenChestItems callback fires.
        /// </summary>
        private void OpenChest(Response response)
        {
            SyrinoLogger.Log("OpenSimpleChest: " + response.RawResponse);
            if (response.Data.ContainsKey("error"))
            {
                InstanceBase<RemoteLogger>.Instance.LogMessage("open_chest_error",
                                                               response.Data["error"].ToString());
            }
            else
            {
                Callback("OpenChestItems",
                         new ChestOpenedEventArgs((string)response.Data["chestId"],
                                                  (string)response.Data["alias"],
                                                  (UI.Views.Chests.ItemPart[])response.Data["parts"],
                                                  response.Data["currentCollection"].ToString()));
            }
        }

        /// <summary>
        /// Maps server error codes to callback keys, and several codes share one key. Text is
        /// optional and is used only by RoomError and WorksOnServer. Unlisted codes are only logged
        /// locally.
        /// </summary>
        private void ParseError(Dictionary<string, object> data)
        {
            var error = data["Error"].ToString();
            var message = string.Empty;
            if (data.ContainsKey("Text"))
            {
                message = data["Text"].ToString();
            }

            switch (error)
            {
                case "expired_access_token":
                {
                    Callback("TokenExpiried", System.EventArgs.Empty);
                    break;
                }
                case "user_not_exist":
                case "invalid_access_token":
                case "invalid_refresh_token":
                {
                    Callback("UserNotExists", System.EventArgs.Empty);
                    break;
                }

                case "bankrupt_chips_error":
                case "increase_prize_error":
                case "adv_chips_error":
                {
                    Callback("AdError", new StringDataEventArgs(ResourcesService.Translate("ERROR_WATCH_AD")));
                    break;
                }

                case "room_is_full":
                case "room_not_found":
                {
                    InstanceBase<AnalyticsManager>.Instance.SendGameInfoStartEvent(
                                                                                   AnalyticsManager.FirstGamesStart
                                                                                           .AttachToRoomError);
                    Callback("AttachToRoomFailed", System.EventArgs.Empty);
                    break;
                }
                case "room_error":
                {
                    Callback("RoomError", new StringDataEventArgs(message));
                    break;
                }
                case "not_enough_chips":
                {
                    Callback("NotEnoughChips", System.EventArgs.Empty);
                    break;
                }

                case "unauthorized":
                {
                    Callback("Reauthorize", System.EventArgs.Empty);
                    break;
                }

                case "room_outdated":
                {
                    Callback("RoomOutdated", System.EventArgs.Empty);
                    break;
                }

                case "works_on_server":
                {
                    Callback("WorksOnServer", new StringDataEventArgs(message));
                    break;
                }

                case "relog":
                {
                    Callback("Relog", System.EventArgs.Empty);
                    break;
                }
                default:
                {
                    SyrinoLogger.LogError("Server error: " + error);
                    break;
                }
            }
        }

        /// <summary>
        /// Reads players and leaver status through GameLogicSelector.Model rather than this
        /// instance's own fields, and keeps the original order.
        /// </summary>
        public List<Player> GetPlayersExceptLeavers()
        {
            List<Player> allPlayers = GameLogicSelector.Model.GetAllPlayers();
            var result = new List<Player>();

            foreach (Player player in allPlayers)
            {
                if (!GameLogicSelector.Model.IsLeaver(player.Id))
                {
                    result.Add(player);
                }
            }

            return result;
        }

        /// <summary>
        /// Diagnostic snapshot of the stored zones and players, the pause flag and the saved
        /// timestamps and raw messages. ChangePlayerRoles attaches it to its remote error report.
        /// </summary>
        public JObject GetDataState()
        {
            var result = new JObject
                         {
                                 {
                                         "zones", _dataAccessLayer.GetZonesDataState()
                                 },
                                 {
                                         "players", _dataAccessLayer.GetPlayersDataState()
                                 },
                                 {
                                         "_isDataReceivingPaused", _isDataReceivingPaused
                                 },
                                 {
                                         "lastTableSetupData", _tableState
                                 },
                                 {
                                         "lastCardMove", _lastMovedCard
                                 },
                                 {
                                         "lastTimeDataPaused", _lastTimeDataPaused
                                 },
                                 {
                                         "lastTimeDataRemovedFromPause", _lastTimeDataRemovedFromPause
                                 },
                                 {
                                         "finishTableCreationTime", _finishTableCreationTime
                                 }
                         };
            return result;
        }
    }
}
