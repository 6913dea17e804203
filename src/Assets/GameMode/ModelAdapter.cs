/*
 * Adapts the single-player logic Model to the IModel interface. InitModel builds a fresh Model
 * from the current room's settings and must run before most members, since Model is null until
 * then. Callbacks are wrapped so they run through a resolved promise, and each wrapper is
 * remembered by key and callback so it can be removed later. Queries forward to the model's data
 * access layer, and CompareElements turns the model's asynchronous comparison into a blocking
 * call.
 */
using gameLogic.durak;
using model;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

using zone = model.Zone;
using player = model.Player;
using System.Timers;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.PlayerData;

namespace Assets.GameMode
{
    internal class ModelAdapter : InstanceBase<ModelAdapter>, IModel
    {
        /// <summary>
        /// Created with a 1000 ms interval in InitModel; OnTurnTimerElapsed derives its per-tick
        /// decrement from that interval.
        /// </summary>
        private System.Timers.Timer _turnTimer;
        private Model _model;
        /// <summary>
        /// Keyed by the (key, callback) pair, so one callback registered under two keys has two
        /// separate wrappers.
        /// </summary>
        private readonly Dictionary<(string, Action<System.EventArgs>), logic.Action1<logic.EventArgs>> _callbackWrappers = new Dictionary<(string, Action<System.EventArgs>), logic.Action1<logic.EventArgs>>();

        public Model Model { get { return _model; } }
        public string Trump { get { return GetGameData("Trump"); } }
        /// <summary>
        /// Round reads the model directly and Trump reads the "Trump" game data, so both need
        /// InitModel first.
        /// </summary>
        public int Round { get { return Model.GetCurrentRound(); } }

        public void InitModel()
        {
            _turnTimer = new System.Timers.Timer(1000);

            // Card count, player count, kind and bet come from the current room; the remaining
            // limits are fixed.
            gameLogic.GameParameters gameParameters = new DurakParameters {
                CardsCount = PlayerDataStorage.CurrentRoom.CardsCount,
                InitialPlayersCount = PlayerDataStorage.CurrentRoom.PlayersExpected,
                GameId = "singleplayer",
                GameName = "durak",
                GameKind = PlayerDataStorage.CurrentRoom.GameKind,
                BetAmount = PlayerDataStorage.CurrentRoom.Bet,
                PlayerCardsCount = 6,        // дефолтное количество карт, которое баба раздает каждый раз после бита игроком
                MaxCardsInFirstBeat = 5,     // максимальное изначальное количество карт в бите
                MaxCardsOnTable = 6,         // дефолтное максимальное количество карт на столе (отвечает за ограничение в 6 карт во время боя в начале каждого раунда)
                MaxPlayersCount = 6          // максимальное количество игроков
            };

            _model = new Model(gameParameters);
            // The new model holds none of the old model's wrappers.
            _callbackWrappers.Clear();
        }

        public string ActionDescriptionCallbackKey { get { return Model.ActionDescriptionCallbackKey; } }

        public void AddCallback(string key, Action<System.EventArgs> callback, bool isSingle = true)
        {
            // Each callback is run through a resolved promise, and isSingle is passed on to the
            // model. The wrapper is kept so that RemoveCallback can find it again.
            logic.Action1<logic.EventArgs> wrapper = (args) => logic.Promise<logic.EventArgs>.resolve(args).then(new CallbackListener<System.EventArgs>(callback));
            // Adding the same key and callback again replaces the stored wrapper.
            _callbackWrappers[(key, callback)] = wrapper;
            Model.AddCallback(key, wrapper, isSingle);
        }

        /// <summary>
        /// With a callback, only a wrapper added through AddCallback can be removed and an unknown
        /// pair is ignored; without one, null goes to the model and the wrapper map is left as is.
        /// </summary>
        public void RemoveCallback(string key, Action<System.EventArgs> callback = null)
        {
            if (callback != null)
            {
                if (_callbackWrappers.Remove((key, callback), out logic.Action1<logic.EventArgs> wrapper))
                {
                    Model.RemoveCallback(key, wrapper);
                }
            }
            else
            {
                Model.RemoveCallback(key, null);
            }
        }

        private string GetGameData(string key)
        {
            return Model._dataAccessLayer.GetGameData(key);
        }

        public zone GetZoneByName(string zoneName)
        {
            return Model._dataAccessLayer.GetZoneByName(zoneName);
        }

        public List<player> GetAllPlayers()
        {
            return Model._dataAccessLayer.GetAllPlayers();
        }

        public player GetPlayerById(string playerId)
        {
            return Model._dataAccessLayer.GetPlayerById(playerId);
        }

        /// <summary>
        /// Blocks the calling thread with no timeout until the model's promise sets the event, then
        /// returns whatever result the comparison delivered.
        /// </summary>
        public int CompareElements(Element firstElement, Element secondElement)
        {
            int compareResult = 0;

            var resetEvent = new ManualResetEvent(false);
            Model
                .CompareElementsAsync(firstElement, secondElement)
                .then(new CallbackListener<int>(result => 
                {
                    compareResult = result;
                    resetEvent.Set();
                }));
            resetEvent.WaitOne();

            return compareResult;
        }

        /// <summary>
        /// Returns 0 before InitModel has created a model.
        /// </summary>
        public int GetTurnTimeout()
        {
            if (Model == null)
            {
                return 0;
            }

            return Model.PlayerTurnTimeout;
        }

        public bool IsPlayerTimerActive(string playerId)
        {
            return false;
        }
        
        public void ReinitializeOnRepeatGame(Room room)
        {
        }

        /// <summary>
        /// Each tick subtracts Interval/1000 seconds, i.e. 1000/1000 = 1, so a TimeLeft of 30
        /// becomes 29; values already at or below 0 are set to 0.
        /// </summary>
        private void OnTurnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var players = GetAllPlayers();
            foreach (var player in players)
            {
                if (player.TimeLeft <= 0)
                {
                    player.TimeLeft = 0;                    
                }
                else
                {
                    player.TimeLeft -= _turnTimer.Interval/1000;                    
                }
            }            
        }

        /// <summary>
        /// The callback key is the PlayerRoleChanged key concatenated with the player id, so only
        /// listeners for that player receive it.
        /// </summary>
        public void FinishTableCreation(GameDataState state)
        {
            foreach (player player in state.Players)
            {
                Model.Callback(CallbackType.PlayerRoleChanged + player.Id, new gameLogic.eventArgs.PlayerRoleChangedEventArgs(player));
            }
        }

        /// <summary>
        /// Fires under the literal "RoomUpdated" key with the room, players and index.
        /// </summary>
        public void RoomUpdated(Room room, List<player> players, int roomIndex)
        {
            Model.Callback("RoomUpdated", new RoomUpdatedEventArgs(room, players, roomIndex));
        }

        public bool IsLeaver(string playerId)
        {
            return false;
        }

        /// <summary>
        /// No player counts as a leaver here, so the full player list is returned.
        /// </summary>
        public List<player> GetPlayersExceptLeavers()
        {
            var list = GetAllPlayers();
            return list;
        }
    }
}
