/*
 * Runs a single-player game by wrapping a logic controller and the ModelAdapter's model behind
 * IController. Init builds the model and controller and registers round-end handlers, so it must
 * run before AttachToRoom or any member that touches the controller. AttachToRoom waits for the
 * dispatcher and server table input, seats the local player and bots, announces the room and
 * starts the game, then creates bot behaviour for every seat that needs it. Completed actions are
 * queued and handed back to the controller one per frame from Update, only while cards are not
 * moving.
 */
using System.Collections;
using System.Collections.Generic;
using gameLogic.durak;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer;
using Assets.Scripts;
using Assets.Scripts.PlayerData;
using Assets.AI.Durak;
using UnityEngine;

namespace Assets.GameMode
{
    public class ControllerAdapter : InstanceBase<ControllerAdapter>, IController
    {
        /// <summary>
        /// Set in the Unity inspector; used both as the controller's turn timeout and as every
        /// player's starting TimeLeft.
        /// </summary>
        [SerializeField] 
        private int _playerTurnTimeout;

        private controller.Controller _controller;
        private model.Model _model;

        /// <summary>
        /// Assigned only when the start promise resolves, whether or not the start succeeded;
        /// GetFinishedPlayersInfo iterates it, so it assumes a game has been started.
        /// </summary>
        private logic.List<model.Player> _players;

        public string LastFoolId { get; set; }
        public bool IsInGame { get; private set; }

        /// <summary>
        /// Buffer between ActionCompleted, which only enqueues, and Update, which feeds the
        /// controller.
        /// </summary>
        private logic.Queue<model.ActionDescription> _actions;

        public void Update()
        {
            if (_controller != null)
            {
                // At most one action is passed on per frame, and only while
                // GameTableCore.Systems.CardsSystem.IsCardDontMove is true, so the controller
                // continues after card movement settles.
                if (_actions != null)
                    if (_actions.Count > 0 && GameTableCore.Systems.CardsSystem.IsCardDontMove)
                    {
                        var action = _actions.Dequeue();
                        _controller.ActionCompleted(action);
                    }

                // The controller is updated every frame whether or not an action was dequeued.
                _controller.Update();
            }
        }

        public void Init()
        {
            ModelAdapter.Instance.InitModel();
            _model = ModelAdapter.Instance.Model;

            // The "singleplayer" id matches the GameId the ModelAdapter puts into the game
            // parameters.
            _controller = new controller.Controller(_playerTurnTimeout, "singleplayer", _model);
            _actions = new logic.Queue<model.ActionDescription>();

            // Removing each handler before adding it keeps a repeated Init from registering the
            // same handler twice.
            GameLogicSelector.Model.RemoveCallback(model.CallbackType.RoundEnded, OnRoundEnded);
            GameLogicSelector.Model.AddCallback(model.CallbackType.RoundEnded, OnRoundEnded, false);

            GameLogicSelector.Model.RemoveCallback(model.CallbackType.RoundEndingFinished, OnRoundEndingFinished);
            GameLogicSelector.Model.AddCallback(model.CallbackType.RoundEndingFinished, OnRoundEndingFinished, false);
        }

        public void AttachToRoom(Room room)
        {
            // Runs as a coroutine so setup can wait across frames until its dependencies are
            // ready.
            StartCoroutine(AttachToRoomCoroutine());
        }

        private System.Collections.IEnumerator AttachToRoomCoroutine()
        {
            // Polls once per frame until both the Dispatcher and the server table input report
            // they are initialized.
            while (!Dispatcher.IsInit || !GameTableCore.Inputs.ServerTableInput.WasInitialized)
            {
                yield return null;
            }

            // The local player always sits first, so bots take room indexes from 1 upward.
            logic.List<model.Player> players = new logic.List<model.Player>()
            {
                new model.Player(PlayerDataStorage.PlayerId, PlayerDataStorage.PlayerName)
                {
                    TimeLeft = _playerTurnTimeout
                }
            };

            // Fills the remaining seats: with PlayersExpected of 4 this adds Bot1, Bot2 and Bot3
            // with RoomIndex 1, 2 and 3.
            for (var i = 1; i < PlayerDataStorage.CurrentRoom.PlayersExpected; i++)
            {
                model.Player player;

                // In a demonstration game the bot is Даша: her id is the name her personality and the
                // tutorial's pages know her by.
                if (ScenesSharedData.IsDemonstrationGame)
                {
                    player = new model.Player("Даша", "Даша")
                    {
                        TimeLeft = _playerTurnTimeout,
                        RoomIndex = i
                    };

                    // The avatar is stored under the "256x256" size key.
                    player.Avatars.Add("256x256", "BotDasha");
                }
                else
                {
                    player = new model.Player("Bot" + i, "Bot" + i)
                    {
                        TimeLeft = _playerTurnTimeout,
                        RoomIndex = i
                    };
                }

                players.Add(player);
            }

            // The room and the model learn the seating before the game starts; the room index
            // passed is the local player's 0.
            PlayerDataStorage.CurrentRoom.Players = players;
            ModelAdapter.Instance.RoomUpdated(PlayerDataStorage.CurrentRoom, players, 0);

            // LastFoolId is null after ExitFromGame.
            _controller.StartNewGameAsync(players, LastFoolId)
                .then(new CallbackListener<bool>((isStarted) =>
                {
                    if (isStarted)
                    {
                        // Bot creation is handed to the Dispatcher instead of running inside the
                        // promise callback.
                        Dispatcher.InvokeAsync(() =>
                        {
                            // In a bots-only game every seat gets a bot; otherwise the local
                            // player is skipped, so 4 players give an array of 3 ids.
                            var playerIds = new string[ConsoleFormer.IsOnlyBotsGame ? players.Count : players.Count - 1];
                            var index = 0;

                            for (var i = 0; i < players.Count; i++)
                            {
                                var playerId = players[i].Id;

                                if (!ConsoleFormer.IsOnlyBotsGame && playerId.Equals(PlayerDataStorage.PlayerId))
                                    continue;

                                playerIds[index] = playerId;
                                index++;
                            }

                            BotFactory.Instance.CreateBots(playerIds, PlayerDataStorage.CurrentRoom.GameKind);
                        });
                    }
                    else
                    {
                        SyrinoLogger.LogError("Error while starting game");
                    }

                    _players = players;
                }));
        }

        /// <summary>
        /// Fires role callbacks for every player in the state, then enables action creation and
        /// marks the game as running.
        /// </summary>
        public void FinishTableCreation(model.GameDataState state, long timeoutCorrection)
        {
            ModelAdapter.Instance.FinishTableCreation(state);
            SetCreateActionsAvailability(true);
            ChangeInGameStatus(true);
        }

        public void ActionCompleted(model.ActionDescription action)
        {
            _actions.Enqueue(action);
        }

        public void EndRound(string reason)
        {
            _controller.RoundEnded(reason);
        }

        public void EndRoundPreparationsFinished()
        {
            _controller.EndRoundPreparationsFinished();
        }

        public void SetCreateActionsAvailability(bool canCreate)
        {
            _controller.SetCreateActionsAvailability(canCreate);
        }

        public void SendMessageToServer(string message, model.Player player)
        {
            _model.SendMessageAsync(message, player, 0);
        }

        /// <summary>
        /// Also forgets LastFoolId, so the next game starts with null; unlike Clear it leaves
        /// IsInGame unchanged.
        /// </summary>
        public void ExitFromGame(bool isSurrender)
        {
            _controller.Clear();
            LastFoolId = null;
        }

        /// <summary>
        /// Rebuilds the seating from the current room, so the same bots and local player are
        /// created again.
        /// </summary>
        public void RepeatGame(List<model.Player> players)
        {
            AttachToRoom(PlayerDataStorage.CurrentRoom);
        }

        /// <summary>
        /// Unlike ExitFromGame, LastFoolId is kept for the next start.
        /// </summary>
        public void Clear()
        {
            ChangeInGameStatus(false);
            _controller.Clear();
        }

        public void ChangeInGameStatus(bool status)
        {
            IsInGame = status;
        }

        /// <summary>
        /// Indexes follow seating order: the local player is 0 and bots follow; each entry gets an
        /// empty dictionary.
        /// </summary>
        public logic.List<model.FinishedPlayerInfo> GetFinishedPlayersInfo()
        {
            var info = new logic.List<model.FinishedPlayerInfo>();
            var index = 0;

            foreach (var player in _players)
            {
                info.Add(new model.FinishedPlayerInfo(index, player.Name, player.Id, new logic.Dictionary<string, string>()));
                index++;
            }

            return info;
        }

        /// <summary>
        /// Expects the reason as StringDataEventArgs and routes it through whichever controller the
        /// current mode selects; in single-player that is this adapter's EndRound.
        /// </summary>
        private void OnRoundEnded(System.EventArgs args)
        {
            var eventArgs = args as gameLogic.eventArgs.StringDataEventArgs;
            GameLogicSelector.Controller.EndRound(eventArgs.Data);
        }

        /// <summary>
        /// Action creation is re-enabled once the round-ending sequence is done.
        /// </summary>
        private void OnRoundEndingFinished(System.EventArgs obj)
        {
            SetCreateActionsAvailability(true);
        }
    }
}
