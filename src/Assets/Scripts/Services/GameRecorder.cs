/*
 * Records multiplayer games as JSON and plays saved recordings back. While recording, each server
 * response given to Push is stored with the elapsed time as the raw token held by JsonParser, next
 * to pushed events, requests and caught exceptions, all in one game object. The player list is
 * tracked under a lock so that a later game in the same session can open with a built RoomUpdated
 * step. Returning to the lobby stops recording and resets the session, and NextGame closes one
 * game and starts the next with a higher game index. For replay, a saved file is loaded into
 * queues that Update drains as the clock passes each step's time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.Delayed;
using Assets.Scripts.LobbyUI;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI;
using Extensions;
using Extensions.JsonSerializers;
using Extensions.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Scene = Assets.Scripts.UI.SceneSwitcher.Scene;

namespace Assets.Scripts.Services
{

    
    /// <summary>
    /// Uses static state throughout. The single MonoBehaviour instance, stored in _instance by
    /// Awake, drives the clock in Update and receives Unity application callbacks.
    /// </summary>
    public class GameRecorder : MonoBehaviour
    {
        /// <summary>
        /// Raised only during replay, by ExecuteActionMessage, with null event arguments, when the
        /// clock passes a recorded connect or disconnect event.
        /// </summary>
        public static event EventHandler<DisconnectedEventArgs> Disconected;
        public static event EventHandler<DisconnectedEventArgs> Connected;

        /// <summary>
        /// Event names that other code passes to PushEvent. LoadGame turns the connect and
        /// disconnect keys back into replay actions, and ModificateEvent adds extra state to the
        /// authorization key.
        /// </summary>
        private static class EventKeysForDebug
        {
            public const string CompliteAuthorized = "TableManager:: WaitForAuthorization_IsAuthorized";
            public const string OnConnected = "TableManager:: OnConnected";
            public const string OnDisconnected = "TableManager:: OnDisconnected";
        }

        /// <summary>
        /// Read from the server config in Awake. It decides whether leftover tmp logs are sent and
        /// is passed on to SendGameRecordLog.
        /// </summary>
        private static bool _isSendExceptionLogs;
        
        private static bool _isRecord;
        private static bool _isRecordLoop;
        private static bool _isPlayingRecordedGame;

        /// <summary>
        /// Seconds since the current recording or replay began. Update advances it only while
        /// recording or while a replay is ready, and it stamps every stored item.
        /// </summary>
        private static float _time;
        /// <summary>
        /// Clock value after which replay next prints the time, so the print appears at most once
        /// every five seconds.
        /// </summary>
        private static float _timeDebugPrint;
        /// <summary>
        /// Names the tmp file for the current game. It is cleared at each game start and assigned
        /// lazily by SaveTmpFile, so repeated saves of one game overwrite the same file.
        /// </summary>
        private static Guid? _currentGuid;
        /// <summary>
        /// Created on the first drained replay and reused afterwards. It ends playback ten seconds
        /// after it is started.
        /// </summary>
        private static ITask _cancelPlayTask;
        /// <summary>
        /// Count of games since StartRecord or the last return to the lobby. Zero marks the first
        /// game, and a higher value makes BeginRecordGameState open the game with a built room
        /// step.
        /// </summary>
        private static int _gameIndex;

        /// <summary>
        /// The log of the current game, or the loaded replay. It starts with UtcBegin, PlayerId and
        /// Game, and gains Events, Requests, exceptions, stackTrace and RoomSettings when they are
        /// first needed.
        /// </summary>
        private static JObject _gameJson;
        /// <summary>
        /// Replay steps in file order. Update stops at the first step whose time is still ahead, so
        /// it relies on ascending times.
        /// </summary>
        private static readonly Queue<StepGame> Game = new Queue<StepGame>();
        /// <summary>
        /// Replay console messages built from recorded events and requests, sorted by time in
        /// LoadGame.
        /// </summary>
        private static readonly Queue<JObject> _playLogs = new Queue<JObject>();
        
        /// <summary>
        /// Replay connection actions, holding "Connected" or "Disconnected" with their times.
        /// </summary>
        private static readonly Queue<JObject> _gameActions = new Queue<JObject>();
        public static event Action OnRecordStarted;

        /// <summary>
        /// Receives each replayed non-error response. Without it, replay only logs.
        /// </summary>
        private static Action<Response> _executeResponse;
        
        /// <summary>
        /// Exceptions caught during the current game. GetCurrentLog attaches them to the log, and
        /// StopRecord clears them.
        /// </summary>
        private static readonly JArray _exceptions = new JArray();
        /// <summary>
        /// Guards _players, which Push, BeginRecordGameState and the lobby reset all touch.
        /// </summary>
        private static readonly object _playersLock = new object();
        private static readonly JArray _players = new JArray();

        /// <summary>
        /// Split results keyed by the full stack trace text. Each distinct trace adds one entry,
        /// and entries are never removed.
        /// </summary>
        private static readonly Dictionary<string, string[]> _splitCache = new Dictionary<string, string[]>();
        private static readonly JsonSerializer _playerSerializer;
        private static readonly JsonSerializer _gameSettingSerializer;
             
        /// <summary>
        /// Exception type names that HasErrorOrWarnings counts as errors. "Warning" is counted
        /// separately.
        /// </summary>
        private static readonly HashSet<string> _hasErrorDetectList = new HashSet<string>(new []{"Exception", "Error"});

        /// <summary>
        /// Deep copy of the previous game's log in this session. SaveToFile writes it beside the
        /// current file, and GetPrevLog returns it.
        /// </summary>
        private static JObject _prevGameJObject;

        /// <summary>
        /// Set by CriticalError even for an empty reason. It makes StopRecord send the log, lets
        /// SaveTmpFile write, and stops NextGame from keeping a previous-game copy.
        /// </summary>
        private static bool _haveExceptionLog;
        private static string _gameFile;
        private static GameRecorder _instance;
        /// <summary>
        /// Set by SendLogForce and passed to SendGameRecordLog. It is cleared after a successful
        /// StopRecord send path and after each tmp file in Awake.
        /// </summary>
        private static bool _needToSendLogCodeRequest;
        private static JObject _sendLogCodeRequestStackTrace;

        /// <summary>
        /// Editor debugging aid: when enabled, replay pauses the editor via Debug.Break on the step
        /// whose Index equals _breackInIndex.
        /// </summary>
        [SerializeField]
        private bool _useBreackInIndex;
        [SerializeField]
        private int _breackInIndex;

        /// <summary>
        /// Shared buffer returned by ParsePlayers. Each call clears it, so callers copy its items
        /// before calling again.
        /// </summary>
        private static readonly JArray _tmpArray = new JArray();

        /// <summary>
        /// Setting true subscribes the lobby handler that re-arms RecordNextGame, and false
        /// unsubscribes it. The change is deferred through Execute until a SceneSwitcher exists.
        /// </summary>
        public static bool IsRecordLoop
        {
            get => _isRecordLoop;
            set
            {
                _isRecordLoop = value;

                InstanceBase<SceneSwitcher>.Execute(() =>
                {
                    if (value)
                    {
                        InstanceBase<SceneSwitcher>.Instance.SceneSwitched += RecordGameLoop_OnSceneSwitched;
                    }
                    else
                    {
                        InstanceBase<SceneSwitcher>.Instance.SceneSwitched -= RecordGameLoop_OnSceneSwitched;
                    }
                });
            }
        }

        /// <summary>
        /// OnSceneSwitched clears this same flag on the lobby, so the final value depends on which
        /// of the two handlers runs last.
        /// </summary>
        private static void RecordGameLoop_OnSceneSwitched(Scene scene)
        {
            if (scene == Scene.Lobby)
            {
                RecordNextGame = true;
            }
        }

        public static bool IsRecord => _isRecord;
        /// <summary>
        /// Stays true after StopRecord while later games of a session are counted, until the lobby
        /// resets _gameIndex.
        /// </summary>
        public static bool IsRecordSession => _isRecord || _gameIndex > 0;
        public static bool IsPlayingRecordedGame => _isPlayingRecordedGame;
        public static bool RecordNextGame { get; set; }
        /// <summary>
        /// Set only by ReadyToTestGame, from the PlayerId stored in the replay file.
        /// </summary>
        public static string PlayerId { get; private set; }

        /// <summary>
        /// Both serializers share one player converter. The settings serializer also handles rooms,
        /// for RoomSettings and room tokens.
        /// </summary>
        static GameRecorder()
        {
            var playerConverter = new PlayerSerializer();
            _playerSerializer = JsonSerializer.Create();
            _playerSerializer.Converters.Add(playerConverter);

            _gameSettingSerializer = JsonSerializer.Create();
            _gameSettingSerializer.Converters.Add(playerConverter);
            _gameSettingSerializer.Converters.Add(new RoomSerializer());
        }

        public static void SetExecute(Action<Response> execute)
        {
            _executeResponse = execute;
        }

        /// <summary>
        /// Acts only when the game model is initialized in multiplayer mode. It resets the session
        /// index, previous log and parser history before starting, and an ongoing recording keeps
        /// running because BeginRecordGameState ignores repeated starts.
        /// </summary>
        public static void StartRecord()
        {
            if (GameLogicSelector.IsModelInitialized 
                && GameLogicSelector.GameMode == GameModeType.Multiplayer)
            {
                RecordNextGame = false;
                _gameIndex = 0;
                _prevGameJObject = null;
                
                JsonParser.ClearHistory();
                JsonParser.SetGameIndex(0);
                _isPlayingRecordedGame = false;
                BeginRecordGameState();
            }
        }

        /// <summary>
        /// Needs _instance set by Awake, since RecordVisual is an instance method.
        /// </summary>
        private static void BeginRecordGameState()
        {
            if (_isRecord)
            {
                return;
            }

            // Cleared so each game gets its own tmp file name.
            _currentGuid = null;
            _isRecord = true;
            _instance.RecordVisual(true);

            Game.Clear();
            _time = 0;
            var game = new JArray();

            // UtcBegin uses day.month.two-digit-year and 24-hour time in UTC.
            _gameJson = new JObject
            {
                {"UtcBegin", DateTime.UtcNow.ToString("dd.MM.yy HH:mm:ss")},
                {"PlayerId", PlayerDataStorage.PlayerId},
                {"Game", game}
            };

            // A later game in a session would otherwise start with no room data, so a RoomUpdated
            // step is built from the current room and tracked players. Index -1 marks it as not
            // taken from server history.
            if (_gameIndex > 0)
            {
                var roomJToken = JToken.FromObject(PlayerDataStorage.CurrentRoom, _gameSettingSerializer);

                // Finds the local player's RoomIndex in the tracked list. An empty list gives 0,
                // and a list without the local player gives 0 plus an error note on the room
                // token.
                int playerRoomIndex;
                lock (_playersLock)
                {
                    var count = _players.Count;
                    if (count == 0)
                    {
                        playerRoomIndex = 0;
                    }
                    else
                    {
                        JToken playerToken = null;
                        foreach (var player in _players)
                        {
                            if ( player["Id"].ToString() == PlayerDataStorage.PlayerId)
                            {
                                playerToken = player;
                                break;
                            }
                        }
                    
                        if (playerToken == null)
                        {
                            playerRoomIndex = 0;
                            roomJToken["error"] = "not found main PlayerId";
                        }
                        else
                        {
                            playerRoomIndex = playerToken["RoomIndex"].ToInt();
                        }
                    }
                }

                // Puts a copy of _players into the room token, taken under the lock, so later
                // changes made by Push do not reach the recorded room.
                lock (_playersLock)
                {
                    roomJToken["Players"] = _players.DeepClone();
                }

                var roomUpdatedResponse = new JObject
                {
                    {"MessageType", "RoomUpdated"},
                    {
                        "MessageText", new JObject
                        {
                            {"ReadyPlayers", new JArray()},
                            {"RoomIndex", playerRoomIndex},
                            {"Room", roomJToken}
                        }
                    },
                    {"Index", -1}
                };

                // Time is 0 here because _time was just reset, so replay executes this step first.
                var game_item = new JObject
                {
                    {"Time", _time},
                    {"Response", roomUpdatedResponse},
                };
                game.Add(game_item);
            }

            if (OnRecordStarted != null)
            {
                OnRecordStarted();
            }
        }

        private void RecordVisual(bool state)
        {
        }

        /// <summary>
        /// Ignored when not recording. It snapshots the finished game, stops it, clears that game's
        /// parser history, then starts the next game with a higher index.
        /// </summary>
        public static void NextGame()
        {
            if (!_isRecord)
            {
                return;
            }

            JObject prevGameJObject = null;
            if (!_haveExceptionLog)
            {
                // Cloned before StopRecord clears the exceptions, and skipped when exceptions were
                // logged, in which case no previous copy is kept.
                prevGameJObject = GetCurrentLog(out _, out _).DeepClone() as JObject;
            }

            StopRecord();
            
           
            JsonParser.ClearHistory(_gameIndex);

            // Assigned after StopRecord because StopRecord sets _prevGameJObject to null.
            _prevGameJObject = prevGameJObject;
            _gameIndex++;
            BeginRecordGameState();
        }

        /// <summary>
        /// Serializes players into the shared _tmpArray. A null collection yields the emptied
        /// buffer.
        /// </summary>
        private static JArray ParsePlayers(ICollection<model.Player> players)
        {
            _tmpArray.Clear();
            if (players == null)
            {
                return _tmpArray;
            }

            foreach (var player in players)
            {
                _tmpArray.Add(JObject.FromObject(player, _playerSerializer));
            }

            return _tmpArray;
        }

        /// <summary>
        /// Ignored unless recording. An empty or null reason stores no entry but still marks the
        /// game as having exceptions.
        /// </summary>
        public static void CriticalError(string reason, LogType type = LogType.Error)
        {
            if (!_isRecord)
            {
                return;
            }

            if (!string.IsNullOrEmpty(reason))
            {
                // isConnected is false whenever MultiplayerController is not initialized.
                _exceptions.Add(new JObject
                {
                    {"time",        _time},
                    {"type",        type.ToString()},
                    {"reason",      reason},
                    {"isConnected", InstanceBase<MultiplayerController>.IsInitialized && InstanceBase<MultiplayerController>.Instance.IsConnected}
                });
            }

            _haveExceptionLog = true;
        }

        /// <summary>
        /// Only exceptions are shortened. Other types pass their reason through unchanged.
        /// </summary>
        public static void CriticalError(string reason, string stackTrase, LogType type)
        {
            if (!_isRecord)
            {
                return;
            }

            if (type == LogType.Exception)
            {
                reason = ExceptionShortening(reason, stackTrase);
            }
            
            CriticalError(reason, type);
        }

        /// <summary>
        /// Works even when not recording. GetCurrentLog attaches the stored object as stackTrace to
        /// logs built afterwards, and the flag asks the next send to include the log code request.
        /// </summary>
        public static void SendLogForce(Exception ex)
        {
            _needToSendLogCodeRequest = true;
            _sendLogCodeRequestStackTrace = new JObject
            {
                {"exception", ex.Message},
                {"stacktrace", ex.StackTrace},
                {"time", _time},
                {"localTime", DateTime.Now.ToString("HH:mm:ss.fff")}
            };
        }

        /// <summary>
        /// Replaces null-reference messages with the first stack frame. For example, a trace "A.B
        /// () (at C.cs:5)" splits on "at " into "A.B () (" and "C.cs:5)", giving "NullException at
        /// A.B () (".
        /// </summary>
        private static string ExceptionShortening(string reason, string stackTrase)
        {
            if (reason.StartsWith("NullReferenceException:"))
            {
                return "NullException at " + FastSplit(stackTrase, 0);
            }

            if (reason.StartsWith("Object reference not set to an instance of an object"))
            {
                return "InstanceNullReference at " + FastSplit(stackTrase, 0);
            } 
            
            return reason;
        }

        /// <summary>
        /// Splits on "at " with empty pieces removed. An index beyond the pieces returns an empty
        /// string.
        /// </summary>
        private static string FastSplit(string stackTrase, int index)
        {
            string[] array;
            if (_splitCache.ContainsKey(stackTrase))
            {
                array = _splitCache[stackTrase];
            }
            else
            {
                _splitCache[stackTrase] = array = stackTrase.Split(new[] { "at "}, StringSplitOptions.RemoveEmptyEntries);
            }

            return index < array.Length ? array[index] : string.Empty;
        }
        /// <summary>
        /// Errors from saving or sending are swallowed. The finally block still empties _exceptions
        /// for the next game, but the two send flags are cleared only if no error occurred.
        /// </summary>
        public static void StopRecord()
        {
            if (_isRecord)
            {
                try
                {
                    SaveToFile();
                    // Sends only when MultiplayerController exists and there were exceptions or a
                    // forced send.
                    if (InstanceBase<MultiplayerController>.IsInitialized && (_haveExceptionLog || _needToSendLogCodeRequest))
                    {
                        InstanceBase<MultiplayerController>.Instance.SendGameRecordLog(_isSendExceptionLogs, _needToSendLogCodeRequest);
                    }

                    _haveExceptionLog = false;
                    _needToSendLogCodeRequest = false;
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    if (_exceptions != null)
                    {
                        _exceptions.Clear();
                    }
                }
            }

            // These resets run even when no recording was active.
            _instance.RecordVisual(false);
            _isRecord = false;
            _prevGameJObject = null;
        }

        /// <summary>
        /// Writes only when a file name is given, and returns at once otherwise. With a name, it
        /// writes the current log compactly and the previous game's log beside it.
        /// </summary>
        private static void SaveToFile(string fileName = null)
        {
            JObject currentJObject = null;
            try
            {
                if(string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                // GetCurrentLog returns null when not recording, which makes ToString throw into
                // the catch that dumps debug info.
                currentJObject = GetCurrentLog(out _, out _);
                var gameString = currentJObject.ToString(Formatting.None);
                var path = GetFullPath(fileName);
                var dir = Path.GetDirectoryName(path);
                if (dir != null && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                File.WriteAllText(path, gameString);

                if (_prevGameJObject != null)
                { 
                    // For example, "…/tmp/game_abc.json" becomes "…/tmp/game_prev_abc.json".
                    File.WriteAllText(path.Replace("game_", "game_prev_"), _prevGameJObject.ToString(Formatting.None));
                }
            }
            catch
            {
                Debug.LogWarning("Main record");
                PrintDebugInfo(currentJObject);
                Debug.LogWarning("Previous record");
                PrintDebugInfo(_prevGameJObject);
                Debug.LogError("Срочно показать разработчикам!");
            }
        }

        private static string GetFullPath(string fileName)
        {
            // For example, "tmp/game_abc" becomes persistentDataPath + "/tmp/game_abc.json".
            return Application.persistentDataPath + "/" + fileName + ".json";
        }

        /// <summary>
        /// Passing true stops recording and loads the game, from _gameJson if present or else from
        /// _gameFile. If the file is missing, playback stays off. Passing false only clears the
        /// playing flag.
        /// </summary>
        private static void Play(bool state)
        {
            if (state)
            {
                _isRecord = false;
                _instance.RecordVisual(false);

                if (_gameJson == null)
                {
                    var fileName = GetFullPath(_gameFile);
                    if (File.Exists(fileName))
                    {
                        LoadJsonGame(fileName);
                        LoadGame(_gameJson);
                    }
                    else
                    {
                        state = false;
                    }
                }
                else
                {
                    LoadGame(_gameJson);
                }
            }

            _isPlayingRecordedGame = state;
            if (_isPlayingRecordedGame)
            {
                SyrinoLogger.LogWarning("BEGIN PLAY RECORD GAME");
            }
        }

        /// <summary>
        /// Rebuilds all three replay queues and resets the clock. Every event and request becomes a
        /// log message, and only connect and disconnect events also become actions.
        /// </summary>
        private static void LoadGame(JObject gameJson)
        {
            Game.Clear();
            _timeDebugPrint = _time = 0;
            var gameJArray = (JArray) gameJson["Game"];


            foreach (var itemJToken in gameJArray)
            {
                // Index is restored from the JSON so the breakpoint index matches the recorded
                // index.
                var time = (float) itemJToken["Time"].ToDouble();
                var responseJToken = (JObject) itemJToken["Response"];
                var response = JsonParser.ParseResponse(responseJToken);
                response.Index = responseJToken["Index"].ToInt();
                Game.Enqueue(new StepGame(time, response));
            }

            var tmpArray = new List<JObject>();
            _gameActions.Clear();
            if (gameJson["Events"] != null)
            {
                var eventsJArray = (JArray) gameJson["Events"];
                foreach (var eventJToken in eventsJArray)
                {
                    tmpArray.Add(new JObject
                    {
                        {"time", eventJToken["Time"]},
                        {"message", $"GameRecorder:: EVENT in time: {eventJToken["Time"]} invoke \"{eventJToken["Event"]}\""}
                    });
                    
                    string method = null;
                    switch ((string)eventJToken["Event"])
                    {
                        case EventKeysForDebug.OnDisconnected:
                            method = "Disconnected";
                            break;
                        case EventKeysForDebug.OnConnected:
                            method = "Connected";
                            break;
                    }

                    if (method != null)
                    {
                        _gameActions.Enqueue(new JObject
                        {
                            {"time", eventJToken["Time"]},
                            {"message", method}
                        });
                    }
                }
            }

            if (gameJson["Requests"] != null)
            {
                var requestsJAeeay = (JArray) gameJson["Requests"];
                foreach (var requestJToken in requestsJAeeay)
                {
                    tmpArray.Add(new JObject
                    {
                        {"time", requestJToken["Time"]},
                        {"message", $"GameRecorder:: REQUEST in time: {requestJToken["Time"]} invoke \"{requestJToken["Request"]}\""}
                    });
                }
            }

            // OrderBy is stable, so entries with equal times keep the order they were built in.
            // Entries without a time are dropped.
            _playLogs.Clear();
            if (tmpArray.Count > 0)
            {
                var logMessages = tmpArray.Where(element => element["time"] != null)
                    .OrderBy(element => (float)element["time"]);
                foreach (var element in logMessages)
                {
                    _playLogs.Enqueue(element);
                }
            }
        }

        /// <summary>
        /// Routes the name through GetFullPath, adding the data folder and the .json suffix.
        /// </summary>
        private static void LoadJsonGame(string fileName)
        {
            _gameJson = JObject.Parse(File.ReadAllText(GetFullPath(fileName)));
        }

        /// <summary>
        /// Caller holds _playersLock. It skips a player whose Id is already tracked, and it prefers
        /// the raw player token from the parser's history, falling back to serializing the model.
        /// </summary>
        private static void TryAddUser(Response response)
        {
            var player = (model.Player) response.Data[nameof(model.Player)];

            foreach (var itemJToken in _players)
            {
                if (itemJToken["Id"].ToString() == player.Id)
                {
                    return;
                }
            }

            var playerHistory = JsonParser.GetHistory(response.Index, false);
            if (playerHistory != null)
            {
                _players.Add(playerHistory["MessageText"][nameof(model.Player)]);
            }
            else
            {
                _players.Add(JToken.FromObject(response.Data[nameof(model.Player)], _playerSerializer));
            }
        }

        /// <summary>
        /// Removes only the first entry with a matching Id. An unknown Id leaves the list
        /// unchanged.
        /// </summary>
        private static void TryRemoveUser(string player)
        {
            var indexUser = -1;

            for (var index = 0; index < _players.Count; index++)
            {
                var itemJToken = _players[index];
                if (itemJToken["Id"].ToString() == player)
                {
                    indexUser = index;
                    break;
                }
            }

            if (indexUser != -1)
            {
                _players.RemoveAt(indexUser);
            }
        }

        /// <summary>
        /// Replaces the tracked list with the room's players. Tokens are added out of the shared
        /// buffer before any other ParsePlayers call can clear it.
        /// </summary>
        private static void RoomUpdated(Response response)
        {
            var room = (Room) response.Data["Room"];
            var players = ParsePlayers(room.Players);

            _players.Clear();
            foreach (var jToken in players)
            {
                _players.Add(jToken);
            }
        }

        /// <summary>
        /// Ignored unless recording. Each event is stamped with the current clock.
        /// </summary>
        public static void PushEvent(string gameEvent)
        {
            if (!_isRecord)
            {
                return;
            }

            if (_gameJson["Events"] == null)
            {
                _gameJson["Events"] = new JArray();
            }

            var eventToken = new JObject
            {
                {"Time", _time},
                {"Event", gameEvent}
            };

            ModificateEvent(eventToken, gameEvent);

            var tmpToken = _gameJson["Events"];
            var eventsJArray = (JArray) tmpToken;
            eventsJArray.Add(eventToken);
        }

        /// <summary>
        /// Only the authorization event gets extra data: the model's game state and the
        /// continue-game id.
        /// </summary>
        private static void ModificateEvent(JToken token, string gameEvent)
        {
            switch (gameEvent)
            {
                case EventKeysForDebug.CompliteAuthorized:
                    token["CustomInfo"] = new JObject
                    {
                        {"GameState", InstanceBase<MultiplayerModel>.Instance.State.ToString()},
                        {"ContinueGameId", PlayerDataStorage.ContinueGameId}
                    };
                    break;
            }
        }

        /// <summary>
        /// Ignored unless recording. It is also used by Push to note responses missing from
        /// history.
        /// </summary>
        public static void PushRequest(string request)
        {
            if (!_isRecord)
            {
                return;
            }

            if (_gameJson["Requests"] == null)
            {
                _gameJson["Requests"] = new JArray();
            }

            var tmpToken = _gameJson["Requests"];
            var responsesJArray = (JArray)tmpToken;
            responsesJArray.Add(new JObject
            {
                {"Time", _time},
                {"Request", request}
            });
        }

        /// <summary>
        /// First updates player tracking under the lock for every response. The listed lobby and
        /// pause types return early and never reach the log. A stored step is the raw history
        /// token, not the parsed response.
        /// </summary>
        public static void Push(Response response)
        {
            lock (_playersLock)
            {
                switch (response.MessageType)
                {
                    case "RoomUpdated":
                        RoomUpdated(response);
                        break;
                    case "PlayerAddedToGame":
                        TryAddUser(response);
                        break;
                    case "FinishedPlayerLeave":
                        // For this type the whole Data value is used as the player id.
                        TryRemoveUser(response.Data.ToString());
                        break;
                    case "ExitRoom":
                        TryRemoveUser(response.Data["PlayerId"].ToString());
                        break;
                    case "Pause":
                    case "LobbyRoomCreated":
                    case "LobbyRoomDeleted":
                    case "LobbyRoomPlayerAdded":
                    case "LobbyRoomPlayerLeave":
                    case "LobbyRoomAllSlotsAreOccupied":
                    case "LobbyRoomFreeSlotsAppeared":
                        return;
                }   
            }

            var token = new JObject();

            ModifyResponse(token, response);

            
            // A response with no history entry is noted as a request string and not stored as a
            // step.
            var rawHistoryData = JsonParser.GetHistory(response.Index, true);

            if (rawHistoryData == null)
            {
                var str = $"Don't found response: \"{response.MessageType}\" in history; index: {response.Index}";
                PushRequest(str);
                UnityEngine.Debug.LogWarning(str);
                return;
            }

            try
            {
                // Time is taken when the response is pushed, not when it arrived.
                token["Time"] = _time;
                token["Response"] = rawHistoryData;
            }
            catch (Exception exc)
            {
                UnityEngine.Debug.LogError(exc);
            }

            var tmpToken = _gameJson["Game"];
            var responsesJArray = (JArray)tmpToken;
            responsesJArray.Add(token);
        }

        /// <summary>
        /// Adds game state and continue-game id to unauthorized server errors, provided
        /// MultiplayerModel is initialized.
        /// </summary>
        private static void ModifyResponse(JToken token, Response response)
        {
            switch (response.MessageType)
            {
                case "ServerError":
                    switch (response.Data["Error"].ToString())
                    {
                        case "unauthorized":
                            if (InstanceBase<MultiplayerModel>.IsInitialized)
                            {
                                token["CustomInfo"] = new JObject
                                {
                                    {"GameState", InstanceBase<MultiplayerModel>.Instance.State.ToString()},
                                    {"ContinueGameId", PlayerDataStorage.ContinueGameId}
                                };
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Must run before any recording, because static methods call _instance. Work that needs
        /// SceneSwitcher or ConfigManager is deferred through Execute until they exist.
        /// </summary>
        private void Awake()
        {
            _instance = this;

            DontDestroyOnLoad(gameObject);

            RecordVisual(false);

            InstanceBase<SceneSwitcher>.Execute(() =>
            {
                // Unsubscribing first keeps the handler from being added twice.
                InstanceBase<SceneSwitcher>.Instance.SceneSwitched -= OnSceneSwitched;
                InstanceBase<SceneSwitcher>.Instance.SceneSwitched += OnSceneSwitched;
            });
            InstanceBase<ConfigManager>.Execute(() =>
            {
                var key = "AutoSendExceptionGameLogs";
                var  serverConfigs = InstanceBase<ConfigManager>.Instance.ServerConfigs;
                // True only when the key exists and its first value converts to true.
                _isSendExceptionLogs = serverConfigs.ContainsKey(key) && serverConfigs[key][0].ToBool();

                IsRecordLoop = RecordNextGame = true;
                Application.logMessageReceived += Application_logMessageReceived;
                
                // Leftover tmp logs from earlier runs are sent when they hold warnings or
                // auto-send is on, then deleted. A file that fails to parse or send is still
                // deleted.
                var tmpFolder = Application.persistentDataPath + "/tmp";
                if (Directory.Exists(tmpFolder))
                {
                    var tmpFiles = Directory.GetFiles(tmpFolder, "*.json");

                    foreach (var tmpFile in tmpFiles)
                    {
                        try
                        {
                            var jsonFileText = File.ReadAllText(tmpFile);
                            var jObject = JObject.Parse(jsonFileText);
                            HasErrorOrWarnings(jObject, out var hasError, out var hasWarning);
                            if (hasWarning || _isSendExceptionLogs)
                            {
                                InstanceBase<MultiplayerController>.Instance.SendGameRecordLog(jObject, hasError, _needToSendLogCodeRequest);
                            }

                            _needToSendLogCodeRequest = false;
                        }
                        catch
                        {
                            // ignored
                        }

                        try
                        {
                            File.Delete(tmpFile);
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Only exceptions are recorded. Errors and warnings logged through Unity are not.
        /// </summary>
        private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                CriticalError(condition, stackTrace, LogType.Exception);
            }
        }

        /// <summary>
        /// Entering the lobby ends the session: players are cleared, the index is reset, recording
        /// and replay stop, and parser history is reset.
        /// </summary>
        private void OnSceneSwitched(Scene scene)
        {
            if (scene != Scene.Lobby)
            {
                return;
            }

            lock (_playersLock)
            {
                _players.Clear();
            }
            
            _gameIndex = 0;
            RecordNextGame = false;
            StopRecord();

            if (_isPlayingRecordedGame)
            {
                Play(false);
            }

            JsonParser.ClearHistory();
            JsonParser.SetGameIndex(0);
        }

        /// <summary>
        /// Replay waits until the GameActivity view is shown, so steps do not run while the table
        /// is still loading.
        /// </summary>
        private bool IsPlayingGameReady()
        {
            if (!_isPlayingRecordedGame)
            {
                return false;
            }

            UIView currentView = NavigationController.Instance.CurrentView;
            return currentView != null && currentView.name == "GameActivity" && currentView.ViewState == UIView.State.Shown;
        }

        /// <summary>
        /// The clock advances only while recording or during a ready replay. A step runs once the
        /// clock reaches its time: a step at 2.0 waits while the clock reads 1.98 and runs when it
        /// reads 2.01. Log messages and actions need the clock strictly past their time.
        /// </summary>
        private void Update()
        {
            var isPlayingRecord = !_isRecord && IsPlayingGameReady();

            if (_isRecord || isPlayingRecord)
            {
                _time += Time.deltaTime;
            }

            if (isPlayingRecord)
            {
                if (_timeDebugPrint < _time)
                {
                    _timeDebugPrint = _time + 5;
                    Debug.Log("TIME: " + _time);
                }

                while (!EndExecute())
                {
                    var node = Game.Dequeue();
                    if (_useBreackInIndex && node.Response.Index == _breackInIndex)
                    {
                        Debug.Break();
                    }
                    
                    // Server error steps are logged instead of executed.
                    if (node.Response.MessageType == "ServerError")
                    {
                        SyrinoLogger.LogError(node.Response.RawResponse);
                    }
                    else if (_executeResponse != null)
                    {
                        _executeResponse(node.Response);
                    }
                }

                while (HaveNextLog())
                {
                    var console = _playLogs.Dequeue();
                    var message = (string)console["message"];
                    SyrinoLogger.LogError(message);
                }

                while (HaveNextActionMessage())
                {
                    var console = _gameActions.Dequeue();
                    ExecuteActionMessage((string)console["message"]);
                }

                // Once steps and log messages are drained, the shared timer ends playback after
                // ten seconds. Pending actions are not checked here.
                if (Game.Count == 0 && _playLogs.Count == 0)
                {
                    if (_cancelPlayTask == null)
                    {
                        _cancelPlayTask = new TimerTask(10f, () => Play(false));
                    }
                    if (!_cancelPlayTask.IsRunning)
                    {
                        SyrinoLogger.LogWarning("COMPLETE PLAY RECORD GAME");
                        _cancelPlayTask.Start();
                    }
                }
            }
        }

        private void ExecuteActionMessage(string message)
        {
            switch (message)
            {
                case "Connected":
                    if (Connected != null)
                    {
                        Connected(this, null);
                    }
                    break;
                case "Disconnected":
                    if (Disconected != null)
                    {
                        Disconected(this, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when no step is due, either because the queue is empty or because the next
        /// step lies ahead of the clock.
        /// </summary>
        private bool EndExecute()
        {
            if (Game.Count == 0)
            {
                return true;
            }

            var node = Game.Peek();
            return _time < node.Time;
        }

        private bool HaveNextLog()
        {
            return _playLogs.Count > 0 && _time > (float)_playLogs.Peek()["time"];
        }

        private bool HaveNextActionMessage()
        {
            return _gameActions.Count > 0 && _time > (float)_gameActions.Peek()["time"];
        }
        
        /// <summary>
        /// One replay step: the recorded time and the parsed response to execute.
        /// </summary>
        private struct StepGame
        {
            public readonly float Time;
            public readonly Response Response;

            public StepGame(float time, Response response)
            {
                Time = time;
                Response = response;
            }
        }

        /// <summary>
        /// Loads the file into _gameJson first, so Play later uses it without reading again. It
        /// forces multiplayer mode and the FillingRoom state, switches to the table, then builds
        /// the room and starts playback.
        /// </summary>
        public static void ReadyToTestGame(string gameFile)
        {
            RecordNextGame = IsRecordLoop = false;
            _gameFile = gameFile;

            LoadJsonGame(gameFile);

            PlayerId = _gameJson["PlayerId"].ToString();
            GameLogicSelector.GameMode = GameModeType.Multiplayer;

            InstanceBase<MultiplayerModel>.Instance.State = MultiplayerModel.MultiplayerGameState.FillingRoom;
            InstanceBase<SceneSwitcher>.Instance.Switch(SceneSwitcher.Scene.Table);
            
            CreateGame();
        }

        /// <summary>
        /// Requires RoomSettings in the loaded file. The room becomes the current room before the
        /// table opens.
        /// </summary>
        private static void CreateGame()
        {
            var roomSettingsJToken = _gameJson["RoomSettings"];
            var room = roomSettingsJToken.ToObject<Room>(_gameSettingSerializer);
            PlayerDataStorage.CurrentRoom = room;

            ToTable();
            Play(true);
        }

        /// <summary>
        /// Locks the lobby and switches to the table after the waiting view finishes.
        /// </summary>
        private static void ToTable()
        {
             LobbyNoConnectionsController.Lock("Lobby", true);
             ShowWaitingSceneSwitchActivity(() =>
             {
                 InstanceBase<SceneSwitcher>.Instance.Switch(SceneSwitcher.Scene.Table);
             });
        }

        /// <summary>
        /// Does nothing unless the current scene is the lobby. If the waiting view is missing, it
        /// only logs an error and the callback is not run.
        /// </summary>
        private static void ShowWaitingSceneSwitchActivity(Action loaded)
        {
            if (InstanceBase<SceneSwitcher>.Instance.CurrentScene != Scene.Lobby)
            {
                return;
            }

            var waitingView = OverlayWaitingView.Get("ChangeLevelView");

            if (waitingView != null)
            {

                waitingView.Show(Services.Resources.ResourcesService.Translate("MESSAGE_OPEN_TABLE_TEXT"), loaded);
            }
            else
            {
                Debug.LogError("LobbyManager::BeginQuickGame() waitingView is null!");
            }
        }

        public static bool HaveReplay(string gameReplayName)
        {
            return File.Exists(GetFullPath(gameReplayName));
        }

        #region DebugEvents
        
        private void OnApplicationFocus(bool focus)
        {
            PushEvent("OnApplicationFocus: " + focus);
        }

        /// <summary>
        /// Saves a tmp log only when the app is pausing, not when it resumes.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            PushEvent("OnApplicationPause: " + pause);
            if (pause)
            {
               SaveTmpFile();
            }
        }

        private void OnApplicationQuit()
        {
            SaveTmpFile();
        }

        /// <summary>
        /// Saves only while recording a game that has logged exceptions, so Awake can send the file
        /// on the next launch.
        /// </summary>
        private void SaveTmpFile()
        {
            if (_isRecord && _haveExceptionLog)
            {
                _currentGuid ??= Guid.NewGuid();
                SaveToFile($"tmp/game_{_currentGuid.Value.ToString()}");
            }
        }

        #endregion

        /// <summary>
        /// Serializes the log compactly. It throws when GetCurrentLog returns null.
        /// </summary>
        public static string GetCurrentLogString(out bool hasError, out bool hasWarning)
        {
            return GetCurrentLog(out hasError, out hasWarning).ToString(Formatting.None);
        }

        /// <summary>
        /// Returns null when not recording, with both flags false. Otherwise it brings the
        /// exceptions array and forced stack trace into _gameJson, fills RoomSettings if missing,
        /// and returns the live object rather than a copy.
        /// </summary>
        public static JObject GetCurrentLog(out bool hasError, out bool hasWarning)
        {
            hasWarning = hasError = false;
            if (!_isRecord || _gameJson == null)
            {
                return null;
            }

            var jArray = _gameJson["exceptions"] as JArray;
            // Reattaches the exception list when the stored array is missing or its count differs
            // from the live list.
            if (jArray == null || jArray.Count != _exceptions.Count)
            {
                _gameJson["exceptions"] = _exceptions;
            }

            if (_sendLogCodeRequestStackTrace != null)
            {
                _gameJson["stackTrace"] = _sendLogCodeRequestStackTrace;
            }

            HasErrorOrWarnings(_gameJson, out hasError, out hasWarning);

            if (_gameJson["RoomSettings"] == null)
            {
                var roomSetting = GetRoomSetting((JArray) _gameJson["Game"]);

                if (roomSetting != null)
                {
                    _gameJson["RoomSettings"] = roomSetting;
                }
            }

            return _gameJson;
        }

        /// <summary>
        /// Expects an exceptions array in jObject, which GetCurrentLog ensures. It stops scanning
        /// once both an error and a warning are found.
        /// </summary>
        private static void HasErrorOrWarnings(JObject jObject, out bool hasError, out bool hasWarning)
        {
            hasWarning = hasError = false;
            var exceptionsArray = (JArray) jObject["exceptions"];
            foreach (var item in exceptionsArray)
            {
                var typeToken = item["type"];
                if (typeToken == null)
                {
                    continue;
                }

                var type = typeToken.ToFastString();
                if (_hasErrorDetectList.Contains(type))
                {
                    hasError = true;
                }
                else if (type == "Warning")
                {
                    hasWarning = true;
                }
                
                if (hasError && hasWarning)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the room from the first RoomUpdated or PlayerAddedToGame step that carries one.
        /// Otherwise it serializes the current room, or returns null when there is none.
        /// </summary>
        private static JToken GetRoomSetting(JArray game)
        {
            for (var index = 0; index < game.Count; index++)
            {
                var response = game[index]["Response"];
                switch ((string) response["MessageType"])
                {
                    case "RoomUpdated":
                    case "PlayerAddedToGame":
                        var roomSetting = response["MessageText"]["Room"];
                        if (roomSetting != null)
                        {
                            return roomSetting;
                        }

                        break;
                }
            }

            return PlayerDataStorage.CurrentRoom != null ? JToken.FromObject(PlayerDataStorage.CurrentRoom, _gameSettingSerializer) : null;
        }

        /// <summary>
        /// Acts only on ContinueGame and TableSetupFinished, and clears the previous log for them.
        /// It skips replay and later games, then defers its work to a task that runs once
        /// multiplayer mode is active.
        /// </summary>
        internal static void ValidateResponse(Response response)
        {
            switch (response.MessageType)
            {
                case "ContinueGame":
                case "TableSetupFinished":
                    _prevGameJObject = null;
                    break;
                default:
                    return;
            }
            
            if (IsPlayingRecordedGame || _gameIndex > 0)
            {
                return;
            }

            new TaskConditionWithDestroy(() =>  
            {
                // Rechecked because the state may change before the task runs.
                if (IsPlayingRecordedGame || _gameIndex > 0)
                {
                    return;
                }

                var game = IsRecord ? (JArray) _gameJson["Game"] : null;
                if (game != null)
                {
                    foreach (var i in game)
                    {
                        var responseItem = i["Response"];
                        if (responseItem == null)
                        {
                            continue;
                        }

                        // A game that already holds a room step needs no rebuilding, so the task
                        // returns. The two other cases only end the switch, and the loop goes on.
                        switch (responseItem["MessageType"].ToFastString())
                        {
                            case "PlayerAddedToGame":
                            case "RoomUpdated":
                            case "ReturnToRoom":
                                return;
                            case "ContinueGame":
                            case "TableSetupFinished":
                                break;
                        }
                    }
                }

                if (!IsRecord)
                {
                    StartRecord();
                }

                PushEvent("BEGIN CONTINUE GAME");

                // The response's State data must be a GameDataState. It supplies RoomSettings
                // below.
                var state = (model.GameDataState) response.Data["State"];

                if (game == null)
                {
                    game = (JArray) _gameJson["Game"];

                }

                var typeIndex = response.Index;

                var historyData = JsonParser.GetAllNotUsedHistory();

                var listIndexes = new List<int>();

                // Walking backwards while inserting at 0 keeps the original order. For example,
                // with history indices 3, 5 and 7 and a response index of 6, 7 is skipped, 5 is
                // inserted, then 3, so the game begins with 3 and then 5.
                for (var index = historyData.Count - 1; index >= 0; index--)
                {
                    var jToken = historyData[index];
                    var responseIndex = jToken["Index"].ToInt();

                    if (responseIndex >= typeIndex)
                    {
                        continue;
                    }

                      game.Insert(0, new JObject
                      {
                          {"Time", 0.0},
                          {"Response", jToken}
                      });
                      
                      listIndexes.Add(responseIndex);
                }

                // Each copied entry is fetched again with true after the loop, so the collection
                // being walked is not changed during the walk.
                foreach (var index in listIndexes)
                {
                    JsonParser.GetHistory(index, true);
                }
                
                // Overwrites any RoomSettings with values from the continued game's state.
                _gameJson["RoomSettings"] = new JObject
                {
                    {"Id", state.GameId},
                    {"Bet", state.Bet},
                    {"CardsCount", state.CardsCount},
                    {"GameKind", state.GameKind},
                    {"PlayersExpected", state.PlayersCount},
                    {"Players", JArray.FromObject(state.Players, _playerSerializer)}
                };
                },
                () => GameLogicSelector.GameMode == GameModeType.Multiplayer, TaskConditionWithDestroy.CreateTimerDestroy(1f))
                    .Start();
        }

        /// <summary>
        /// Ignored unless recording. It puts a RoomUpdated step built from the event at the front
        /// of the game with time 0, so replay restores the room first. A null room gives a null
        /// Room value.
        /// </summary>
        public static void ReturnToRoom(RoomUpdatedEventArgs roomArgs)
        {
            if (!IsRecord)
            {
                return;
            }

            PushEvent("BEGIN CONTINUE GAME");

            var room = roomArgs.Room;

            JObject roomJObject = null;
            if (room != null)
            {
                roomJObject = new JObject
                {
                    {"Id", room.Id},
                    {"Bet", room.Bet},
                    {"CardsCount", room.CardsCount},
                    {"GameKind", room.GameKind},
                    {"PlayersExpected", room.PlayersExpected},
                    {"Players", JArray.FromObject(room.Players, _playerSerializer)}
                };
            }

            var readyPlayers = new JArray();
            foreach (var player in roomArgs.ReadyPlayers)
            {
                readyPlayers.Add(JToken.FromObject(player, _playerSerializer));
            }

            var response = new JObject
            {
                {"MessageType", "RoomUpdated"},
                {
                    "MessageText", new JObject
                    {
                        {"Room", roomJObject},
                        {"ReadyPlayers", readyPlayers},
                        {"RoomIndex", roomArgs.RoomIndex}
                    }
                },
                {"Index", -1},
                {"GameIndex", _gameIndex}
            };

            var game = (JArray)_gameJson["Game"];
            game.Insert(0, new JObject
            {
                {"Time", 0.0},
                {"Response", response}
            });
        }

        /// <summary>
        /// Null unless NextGame kept a copy of the previous game in this session.
        /// </summary>
        public static JObject GetPrevLog()
        {
            return _prevGameJObject;
        }
        
        /// <summary>
        /// Logs each top-level key and value. Entries in the Game array also log their index,
        /// message type and message text, and steps missing parts are reported and skipped.
        /// </summary>
        private static void PrintDebugInfo(JObject jObject)
        {
            if (jObject == null)
            {
                return;
            }
            Debug.LogWarning("CountItems: " + jObject.Count);
            foreach (var item in jObject)
            {
                Debug.LogWarning("item_key: " + item.Key);
                if (item.Key == "Game" && item.Value.Type == JTokenType.Array)
                {
                    var array = (JArray) item.Value;
                    for (var index = 0; index < array.Count; index++)
                    {
                        var gameStepJToken = array[index];
                        var responseItem = gameStepJToken["Response"];
                        if (responseItem == null)
                        {
                            Debug.LogWarning("Response is null at index: " + index);
                            continue;
                        }
                        var messageType = responseItem["MessageType"];
                        if (messageType == null)
                        {
                            Debug.LogWarning("MessageType is null at index: " + index);
                            continue;
                        }

                        Debug.LogWarning("item_Index: " + index);
                        Debug.LogWarning("item_message_type: " + messageType);
                        var message = responseItem["MessageText"];
                        if (message == null)
                        {
                            Debug.LogWarning("item_message_value is Null");
                        }
                        else
                        {
                            Debug.LogWarning("item_message_value: " + responseItem["MessageText"].ToString(Formatting.None));
                        }
                    }
                }

                Debug.LogWarning("item_type: " + item.Value.Type);
                Debug.LogWarning("item_value: " + item.Value.ToString(Formatting.None));
            }
        }
    }
}
