/*
 * Drives the end-of-game screens from game model events. TableSetupFinished stores the player list
 * and builds result slots, and PlayerFinishedGame plays a per-player animation. GameEnded starts a
 * coroutine that shows the end reason, the prize and rank animation and then the results, before
 * handing control to TableUISystem. Callbacks are managed through a TableCallbacksInitializer that
 * is checked each Update. A continued game replays table setup from stored data.
 */
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Scripts.GameTableUI.Components.EndGame;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.Services;
using Extensions.Tasks;
using gameLogic;
using gameLogic.eventArgs;
using model;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameTableCore.Inputs;
using Assets.Scripts.PlayerData;
using GameTableUI.Systems;

namespace Assets.Scripts.GameTableUI.Systems
{
    class GameResultSystem : MonoBehaviour
    {
        /// <summary>
        /// Set to true at the start of ShowGameResult and back to false only after the results have
        /// been shown.
        /// </summary>
        public static bool IsShowGameResultsInProcess { get; private set; }

        #region MonoBehaviours
        [SerializeField] GameResultComponent _gameResultComponent;
        [SerializeField] PrizeAndRankComponent _prizeAndRankComponent;
        [SerializeField] EndGameReasonComponent _endGameReasonComponent;
        #endregion MonoBehaviours

        TableCallbacksInitializer _callbacksInitializer;

        private List<model.FinishedPlayerInfo> _finishedPlayersInfo;
        /// <summary>
        /// Players captured at table setup; ShowResults later receives this list together with the
        /// finished-player info.
        /// </summary>
        private List<model.Player> _players;

        void Awake()
        {
            _callbacksInitializer = new TableCallbacksInitializer(AddCallbacks, RemoveCallbacks);
        }

        void Update()
        {
            _callbacksInitializer.Check();

            // While a game is being continued with stored data, setup is replayed every frame,
            // rebuilding the player list and result slots each time.
            if (ServerTableInput.IsContinue && PlayerDataStorage.ContinueGameData != null)
            {
                OnTableSetupFinished(PlayerDataStorage.ContinueGameData);
            }
        }

        /// <summary>
        /// Subscribes the reaction methods to desired events
        /// </summary>
        private void AddCallbacks()
        {
            if (GameLogicSelector.IsModelInitialized)
            {
                GameLogicSelector.Model.AddCallback(CallbackType.TableSetupFinished, OnTableSetupFinished, false);
                GameLogicSelector.Model.AddCallback(CallbackType.GameEnded, OnGameEnded, false);
                GameLogicSelector.Model.AddCallback(CallbackType.PlayerFinishedGame, OnPlayerFinishedGame, false);
            }
        }

        /// <summary>
        /// Pulls off the reaction methods from events
        /// </summary>
        private void RemoveCallbacks()
        {
            if (GameLogicSelector.IsModelInitialized)
            {
                GameLogicSelector.Model.RemoveCallback(CallbackType.TableSetupFinished, OnTableSetupFinished);
                GameLogicSelector.Model.RemoveCallback(CallbackType.GameEnded, OnGameEnded);
                GameLogicSelector.Model.RemoveCallback(CallbackType.PlayerFinishedGame, OnPlayerFinishedGame);
            }
        }

        /// <summary>
        /// Puts game info
        /// </summary>
        private void OnTableSetupFinished(EventArgs args)
        {
            TableSetupFinishedEventArgs eventArgs = args as TableSetupFinishedEventArgs;

            // Copied into a new list, so later changes to the state's player collection do not
            // alter the stored list.
            _players = new List<Player>(eventArgs.State.Players);

            _prizeAndRankComponent.GenerateResultSlots(_players);
        }

        /// <summary>
        /// Player has finished the game in a common way (or being kicked, or left). Changes view for this player (hides the table and shows the game result window).
        /// </summary>
        /// <param name="args">Game result info</param>
        private void OnGameEnded(EventArgs args)
        {
            GameEndedEventArgs eventArgs = args as GameEndedEventArgs;

            // The players info is copied before the coroutine starts, because the coroutine reads
            // it over several frames.
            StartCoroutine(ShowGameResult(new List<FinishedPlayerInfo>(eventArgs.PlayersInfo), eventArgs.Reason));
        }

        /// <summary>
        /// Game result window, incl. prize, rank for player.
        /// </summary>
        private IEnumerator ShowGameResult(List<FinishedPlayerInfo> result, string reason)
        {
            IsShowGameResultsInProcess = true;

            _endGameReasonComponent.UpdateData(reason);

            // In multiplayer, the sequence stops unless the model state is Ended; the same check
            // repeats after each wait, so a state change during the animations cuts the sequence
            // short.
            if (GameLogicSelector.GameMode == GameModeType.Multiplayer && MultiplayerModel.Instance.State != MultiplayerModel.MultiplayerGameState.Ended)
                yield break;

            // The appearance animation runs as its own coroutine, and the fixed 1.5 second wait
            // lets it play before the prize and rank animation starts.
            StartCoroutine(_endGameReasonComponent.StartAppearanceAnimation());

            yield return TaskHelper.WaitTime(1.5f);

            if (GameLogicSelector.GameMode == GameModeType.Multiplayer && MultiplayerModel.Instance.State != MultiplayerModel.MultiplayerGameState.Ended)
                yield break;

            // Each yield return waits for its animation to finish, so prize and rank, fade and
            // results play strictly in order.
            yield return _prizeAndRankComponent.ShowEndGameAnimation(result);

            yield return _endGameReasonComponent.StartFadeAnimation();

            if (GameLogicSelector.GameMode == GameModeType.Multiplayer && MultiplayerModel.Instance.State != MultiplayerModel.MultiplayerGameState.Ended)
                yield break;

            yield return _gameResultComponent.ShowResults(result, _players);
            IsShowGameResultsInProcess = false;

            // The recorder advance and the hand-off to TableUISystem happen only after the results
            // have been shown.
            GameRecorder.NextGame();

            //End Game
            TableUISystem.Instance.GameEnded();
        }

        /// <summary>
        /// Plays animation in the moment when one of the users finished the game
        /// </summary>
        private void OnPlayerFinishedGame(EventArgs args)
        {
            PlayerFinishedGameEventArgs eventArgs = args as PlayerFinishedGameEventArgs;

            // It is started without waiting, so several players finishing close together can
            // animate at the same time.
            StartCoroutine(_prizeAndRankComponent.ShowPlayerFinishedAnimation(eventArgs.FinishedPlayer));
        }
    }
}
