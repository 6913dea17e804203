/*
 * Connects the card-table screen to the game logic. It exposes observable bank, chip, game-state
 * and hint values for views, keeps this player's offered actions, and turns model callbacks into
 * UI changes. ActivateUI resets defaults, shows the game activity, subscribes to model callbacks
 * and installs the trump-transfer prompt; DeactivateUI unsubscribes and resets. Each Update either
 * starts a repeat game while a reset is pending or recomputes GameState from the table state until
 * it reaches Result. Room errors and outdated rooms show a dialog whose closing returns to the
 * lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Config;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.Helpers;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.GameTable;
using Assets.Scripts.UI.Tutorial;
using Assets.Scripts.UI.UIScenes;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.UIPool;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using GameTableUI.Activities.GameActivity;
using gameLogic.eventArgs;
using model;
using Zentenex.Architecture;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;
using UnityEngine;

namespace GameTableUI.Systems {
    /// <summary>
    /// Управляет взаимодействием UI и внутриигровой логикой
    /// Отвечает за получение данных для ui
    /// </summary>
    public class TableUISystem : BaseUISystem<GameActivity> {
        [SerializeField]
        private GameObject _tutorialPrefab;
        [SerializeField]
        private Transform _tutorialTransform;
        /// <summary>
        /// Actions the model offered this player. They are replaced on each actions callback and
        /// cleared after a selection or when defaults are reset.
        /// </summary>
        private List<ActionDescription> _userActions;
        /// <summary>
        /// Players, leavers excluded, saved by GameEnded so that a pending reset can start a repeat
        /// game with them; set to null once used.
        /// </summary>
        private List<Player> _lastPlayers;

        /// <summary>
        /// Update copies _isUIActive here at the end of each frame, so IsDeactivated is true from
        /// DeactivateUI until the end of the next Update.
        /// </summary>
        private bool _wasUIActive;
        private bool _isUIActive;
        /// <summary>
        /// Tracks whether the transfer-or-move dialog is showing, so that a reset or the game's end
        /// can hide it.
        /// </summary>
        private bool _isTransferDialogOpened;

        /// <summary>
        /// Last state Update has logged, used only to log each change once.
        /// </summary>
        private UIGameState _previousUiGameState;

        public static event Action GoToLobbyEvent;
        public static event Action EndGameAnimationCompleted;
        
        /// <summary>
        /// Getting singleton access to shared UI system instance
        /// </summary>
        public static TableUISystem Instance { get; private set; }

        public ObserverProperty<UIBankState> BankState { get; private set; }
        /// <summary>
        /// Showing actual chips amount
        /// </summary>
        public ObserverProperty<long> GameChips { get; private set; }
        /// <summary>
        /// Updating state of game screen
        /// </summary>
        public ObserverProperty<UIGameState> GameState { get; private set; }
        public ObserverProperty<bool> ShowRoleStateHint { get; private set; }

        public bool IsDeactivated => _wasUIActive && !_isUIActive;
        public bool IsActive => _isUIActive;

        public List<ActionDescription> UserActions => _userActions;

        protected override string UIMap => ConfigManager.Instance.NavigationMaps["TableNavigationMap"];

        private void Awake() {
            // The last instance to wake becomes the static Instance.
            Instance = this;
            
            BankState = new ObserverProperty<UIBankState>(
                PlayerDataStorage.CurrentRoom != null ? UIBankState.Bet : UIBankState.Empty);
            // Built from a getter over PlayerDataStorage.Chips; code that changes the stored chips
            // then calls UpdateValue.
            GameChips = new ObserverProperty<long>(() => PlayerDataStorage.Chips);
            GameState = new ObserverProperty<UIGameState>(UIGameState.Reset);
            ShowRoleStateHint = new ObserverProperty<bool>(false);

            _userActions = new List<ActionDescription>();
        }

        private void Update() {
            // reset game requested
            if (ResetGameSystem.NeedToReset) {
                // A repeat game starts only when players were saved and either the multiplayer
                // game has ended or this is an offline, non-demonstration game; otherwise the
                // frame just waits while the reset is pending.
                if (_lastPlayers != null && (MultiplayerModel.Instance.State == MultiplayerModel.MultiplayerGameState.Ended ||
                                             ((GameLogicSelector.GameMode == GameModeType.Offline)&& !ScenesSharedData.IsDemonstrationGame))) {
                    GameLogicSelector.Controller.RepeatGame(_lastPlayers);
                    _lastPlayers = null;
                }
                
                if (_isTransferDialogOpened) {
                    _isTransferDialogOpened = false;
                    NavigationController.Instance.Hide("TransferOrMoveDialog");
                }
                
                // Nothing below runs while a reset is pending, so GameState is not recomputed
                // during it.
                return;
            }

            // continue game requested
            if (ServerTableInput.IsContinue && PlayerDataStorage.ContinueGameData != null) {
                // Checked every frame. While continuing is flagged and continue data exists,
                // GameState is set to StartGame before the recompute below reads it.
                OnTableSetupFinished(PlayerDataStorage.ContinueGameData);
            }

            // update game state
            UIGameState state = GameState.Get();
            // States ordered before Result are recomputed from the table each frame. Once Result
            // is set, as OnGameEnded does, Update stops changing it.
            if (state < UIGameState.Result) {
                if (_previousUiGameState != state) {
                    SyrinoLogger.LogFormat("Change UIGameState to {0}", state);
                    _previousUiGameState = state;
                }
                GameState.Set(UpdateGameState());
            }

            _wasUIActive = _isUIActive;
        }

        protected override void ActivateUI() {
            // Defaults are reset before base activation and before the activity is shown, so views
            // start from a fresh bank, chip, state and action setup.
            UpdateDefaultState();
            
            base.ActivateUI();

            GameActivity gameActivity = UINavigatorData.GetViewByType<GameActivity>();
            // BaseActivity, the hidden level-change overlay and _isUILoadedCompletely are all set
            // in the Show callback; WaitForCompleteUILoading waits on that flag.
            NavigationController.Instance.Show(gameActivity, view => {
                    BaseActivity = (GameActivity)view;

                    OverlayWaitingView changeLevelView = OverlayWaitingView.Get("ChangeLevelView");
                    if (changeLevelView != null)
                        changeLevelView.Hide(ResourcesService.Translate("MESSAGE_OPEN_TABLE_TEXT"));

                    _isUILoadedCompletely = true;

                }
            );

            if (GameLogicSelector.GameMode == GameModeType.Offline && !ScenesSharedData.IsDemonstrationGame) {
                // Real offline games attach the controller adapter to the current room;
                // demonstration games skip this.
                ControllerAdapter.Instance.AttachToRoom(PlayerDataStorage.CurrentRoom);
            }

            SetupCallbacks();

            _isUIActive = true;

            // Moves that need a transfer-or-move choice are now routed to AskForTrumpTransfer,
            // which shows the dialog and hands it the callback.
            GameTableSystem.Instance.AskForTrumpTransferFunc = AskForTrumpTransfer;
            
            if (ScenesSharedData.IsDemonstrationGame) {
                // Demonstration games add a tutorial view under _tutorialTransform, and the page
                // setup is passed to InstanceBase<TutorialController>.Execute.
                var tutorialGO = Instantiate(_tutorialPrefab, _tutorialTransform);
                tutorialGO.name = "TutorialView";
                InstanceBase<TutorialController>.Execute(() =>
                    InstanceBase<TutorialController>.Instance.SetPagesTransform(tutorialGO.transform, SceneSwitcher.Scene.Table)
                );
            }
        }

        /// <summary>
        /// Maps the table state to a UI state. FillingRoom gives WaitingReadyPlayers for
        /// demonstration games. It gives WaitingOtherPlayers while the room or player list is
        /// missing or short, and WaitingReadyPlayers once this player is ready or the room is full.
        /// GameStarted gives Game, PlayerFinished gives Result, and anything else gives Reset.
        /// Example: with 3 of 4 expected players the result is WaitingOtherPlayers even if this
        /// player is ready, and with 4 of 4 it is WaitingReadyPlayers.
        /// </summary>
        public UIGameState UpdateGameState() {
            switch (GameTableSystem.Instance.GameState) {
                case MultiplayerModel.MultiplayerGameState.FillingRoom:
                    List<Player> playersData = GameTableSystem.Instance.PlayersData;

                    if (GameLogicSelector.GameMode == GameModeType.Offline && ScenesSharedData.IsDemonstrationGame) {
                        return UIGameState.WaitingReadyPlayers;
                    }

                    // Check is other player ready
                    // If NOT show state WAITING_OTHER_PLAYERS
                    if (PlayerDataStorage.CurrentRoom == null
                        || playersData == null
                        || playersData.Count < PlayerDataStorage.CurrentRoom.PlayersExpected) {
                        return UIGameState.WaitingOtherPlayers;
                    }

                    // If all player ready then show state WAITING_READY_PLAYERS
                    if (ServerTableInput.IsPlayerReady(PlayerDataStorage.PlayerId)
                        || playersData.Count == PlayerDataStorage.CurrentRoom.PlayersExpected) {
                        return UIGameState.WaitingReadyPlayers;
                    }
                    // Reached only when more players are listed than expected and this player is
                    // not ready; the method then returns Reset.
                    break;
                case MultiplayerModel.MultiplayerGameState.GameStarted:
                    return UIGameState.Game;
                case MultiplayerModel.MultiplayerGameState.PlayerFinished:
                    return UIGameState.Result;
            }

            return UIGameState.Reset;
        }

        protected override void DeactivateUI() {
            // Callbacks are removed first so that no model event reaches the UI while it is being
            // reset and hidden.
            RemoveCallbacks();
            GameState.Set(UIGameState.Reset);
            BankState.Set(UIBankState.Empty);

            base.DeactivateUI();

            // Every view under the shared GameTableUI root is disabled when that root exists.
            Transform root = SharedUISceneHelper.Get("GameTableUI").Instance.UiRoot;
            
            if (root != null) {
                DisableAllViewInHierarchy(root);
            }
            
            base.DeactivateUI();

            _isUIActive = false;
        }

        private void SetupCallbacks() {
            // The actions callback key starts with the player id, so this subscription is tied to
            // the current player.
            GameLogicSelector.Model.AddCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsSetupCompleted, false);
            GameLogicSelector.Model.AddCallback(CallbackType.TableSetupFinished, OnTableSetupFinished, false);
            GameLogicSelector.Model.AddCallback("PlayerContinueGame", OnPlayerContinueGame);
            GameLogicSelector.Model.AddCallback(CallbackType.GameEnded, OnGameEnded, false);
            GameLogicSelector.Model.AddCallback("UpdateChipsAmount", OnChipsAmountUpdated);
            GameLogicSelector.Model.AddCallback("RoomError", ShowRoomError, true);
            GameLogicSelector.Model.AddCallback("RoomOutdated", OnRoomOutdated, true);
        }

        private void RemoveCallbacks() {
            // Skipped when the model is not initialized, so deactivating before the model exists
            // leaves callbacks untouched.
            if (GameLogicSelector.IsModelInitialized) {
                GameLogicSelector.Model.RemoveCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsSetupCompleted);
                GameLogicSelector.Model.RemoveCallback("PlayerContinueGame", OnPlayerContinueGame);
                GameLogicSelector.Model.RemoveCallback(CallbackType.TableSetupFinished, OnTableSetupFinished);
                GameLogicSelector.Model.RemoveCallback(CallbackType.GameEnded, OnGameEnded);
                GameLogicSelector.Model.RemoveCallback("UpdateChipsAmount", OnChipsAmountUpdated);
                GameLogicSelector.Model.RemoveCallback("RoomError", ShowRoomError);
                GameLogicSelector.Model.RemoveCallback("RoomOutdated", OnRoomOutdated);
            }
        }

        private void OnGameEnded(EventArgs obj) {
            // A transfer dialog still open when the game ends is closed first.
            if (_isTransferDialogOpened) {
                _isTransferDialogOpened = false;
                NavigationController.Instance.Hide("TransferOrMoveDialog");
            }

            GameState.Set(UIGameState.Result);

            // If another view is on top, the game activity's map is shown again so that the result
            // is visible.
            if (NavigationController.Instance.CurrentView != BaseActivity) {
                UINavigationHelper.ShowUnique(BaseActivity.MapName);
            }

            GameEndedEventArgs data = (GameEndedEventArgs) obj;

            Assets.Scripts.VictoriousSeries.VictoriousSeries victoriousSeries = new Assets.Scripts.VictoriousSeries.VictoriousSeries();
            // Updates the victory streak for this player from the players' final info.
            victoriousSeries.UpdateVictoriousSeries(PlayerDataStorage.PlayerId, data.PlayersInfo);
        }

        private void OnTableSetupFinished(EventArgs obj) {
            GameState.Set(UIGameState.StartGame);
        }

        private void OnPlayerContinueGame(EventArgs obj) {
            GameState.Set(UIGameState.Game);
        }

        private void OnChipsAmountUpdated(EventArgs args) {
            UpdateChipsAmountEventArgs data = args as UpdateChipsAmountEventArgs;
            // The stored chips are written first, then GameChips re-reads them through its getter.
            PlayerDataStorage.Chips = data.Chips;
            GameChips.UpdateValue();
        }

        private void UpdateDefaultState() {
            BankState.Set(PlayerDataStorage.CurrentRoom != null ? UIBankState.Bet : UIBankState.Empty);
            GameChips.UpdateValue();
            ShowRoleStateHint.Set(false);
            // In multiplayer the state is derived from the table; offline play starts at
            // WaitingReadyPlayers.
            GameState.Set(GameLogicSelector.GameMode ==
                          GameModeType.Multiplayer
                ? UpdateGameState()
                : UIGameState.WaitingReadyPlayers);
            _userActions.Clear();
        }

        private void OnActionsSetupCompleted(EventArgs args) {
            PlayerActionsEventArgs data = (PlayerActionsEventArgs) args;
            // Copied into a new list, so clearing _userActions after a selection leaves the
            // event's list alone.
            _userActions = new List<ActionDescription>(data.Actions);
        }

        /// <summary>
        ///     Goes to main lobby game screen
        /// </summary>
        public void GoToLobby() {
            // The state goes to Idle, and the game is exited and reset. The lobby scene switch is
            // started only from the overlay's Show callback.
            MultiplayerModel.Instance.State = MultiplayerModel.MultiplayerGameState.Idle;
            GameLogicSelector.Controller.ExitFromGame(false);
            ResetGameSystem.Reset(ResetGameSystem.ResetType.DataAndTable);

            OverlayWaitingView changeLevelView = OverlayWaitingView.Get("ChangeLevelView");
            if (changeLevelView != null)
                changeLevelView.Show(ResourcesService.Translate("MESSAGE_OPEN_LOBBY_TEXT"),
                    () => InstanceBase<SceneSwitcher>.Instance.Switch(SceneSwitcher.Scene.Lobby));

            // Fires right away, not after the scene switch.
            GoToLobbyEvent?.Invoke();
        }

        /// <summary>
        ///     Selects game action by type
        /// </summary>
        /// <param name="actionType">Type of game action</param>
        public void ActionSelect(string actionType) {
            // Если список действий отсутствует или пустой
            if (_userActions == null || _userActions.Count == 0 || string.IsNullOrEmpty(actionType)) {
                return;
            }

            // Если отсутствует id игрока
            if (string.IsNullOrEmpty(PlayerDataStorage.PlayerId)) {
                return;
            }

            // Поиск игрока
            Player player = GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId);
            if (player == null) {
                return;
            }

            // Поиск действия
            ActionDescription action = null;
            // Matching ignores case on the action type (via ToLower) and compares the player id
            // exactly; the first match wins. Example: "Take" matches an entry whose ActionType is
            // "TAKE" for this player. Entries with a missing id or type are skipped.
            string currentActionType = actionType.ToLower();
            for (int index = 0; index < _userActions.Count; index++) {
                ActionDescription currentAction = _userActions[index];
                if (currentAction == null || string.IsNullOrEmpty(currentAction.PlayerId)
                                        || string.IsNullOrEmpty(currentAction.ActionType)) {
                    continue;
                }

                if (currentAction.PlayerId.Equals(player.Id, StringComparison.Ordinal)
                    && currentAction.ActionType.ToLower().Equals(currentActionType)) {
                    action = currentAction;
                    break;
                }
            }

            if (action != null) {
                GameLogicSelector.Controller.ActionCompleted(action);
            }

            // Cleared even when nothing matched, so another selection does nothing until the model
            // sends new actions.
            _userActions.Clear();
        }

        public void GameEnded() {
            // Runs once the end-game animation is done: it resets defaults, notifies listeners,
            // then either reports too few chips or saves the players and requests a reset, which
            // Update turns into a repeat game.
            UpdateDefaultState();
            if (EndGameAnimationCompleted != null)
                EndGameAnimationCompleted();

            // Example: in multiplayer, 50 chips against a 100 bet shows the not-enough-chips
            // dialog, and closing it goes to the lobby instead of replaying.
            if (GameLogicSelector.GameMode == GameModeType.Multiplayer && PlayerDataStorage.Chips < PlayerDataStorage.CurrentRoom.Bet) {
                ShowRoomError(new StringDataEventArgs(ResourcesService.Translate("NOT_CHIPS_ACTIVITY_TITLE")));
            } else {
                _lastPlayers = GameLogicSelector.Model.GetPlayersExceptLeavers();
                ResetGameSystem.Reset(ResetGameSystem.ResetType.DataAndTable);
            }
        }

        public void OpenPlayerProfile() {
            ShowViewHandler.ShowOwnProfileActivity();
        }

        public void ShowRoomError(EventArgs obj) {
            StringDataEventArgs data = obj as StringDataEventArgs;

            // Closing this dialog always leads to GoToLobby.
            ShowViewHandler.ShowContentDialog<CommonMessageView>("TableErrorDialog", "MESSAGE_WARNING_HEADER", (dialog, go) => {
                CommonMessageView messageView = go.GetComponent<CommonMessageView>();

                messageView.SetData(
                    new Dictionary<string, object>{{"Text", data.Data}, {"ShowSpinner", false}});

                dialog.SetClosedAction((theView) => {
                    GoToLobby();
                });
            });
        }

        /// <summary>
        /// Hands the pending move and the result callback to the dialog, shows it, and marks it
        /// open until it closes; a reset or the game's end also hides it.
        /// </summary>
        private void AskForTrumpTransfer(InputReceiverSystem.PlayerMoveCardAction playerAction, Action<AskTrumpTransferResult> callback) {
            var transferOrMoveDialog = UINavigatorData.GetViewByType<TransferOrMoveDialog>();
            transferOrMoveDialog.PlayerMoveCardAction = playerAction;
            transferOrMoveDialog.SelectionResultCallback = callback;
            
            _isTransferDialogOpened = true;

            NavigationController.Instance.Show(transferOrMoveDialog);

            transferOrMoveDialog.SetClosedAction((theView) => {
                _isTransferDialogOpened = false;
            });
        }

        private void OnRoomOutdated(EventArgs obj) {
            SyrinoLogger.Log("OnRoomOutdated");
            MultiplayerModel.Instance.RemoveCallback("RoomOutdated");
            
            // The error waits until the game activity has finished showing, so the dialog is not
            // opened over a half-loaded table.
            StartCoroutine(WaitForCompleteUILoading());
        }

        private IEnumerator WaitForCompleteUILoading() {
            // Polls once per frame; until loading completes, no dialog appears.
            while (!_isUILoadedCompletely) {
                yield return null;
            }
            
            ShowRoomError(new StringDataEventArgs(ResourcesService.Translate("ROOM_ERROR_OUTDATED")));
        }
    }
}
