/*
 * Runs the lobby scene of a card game client: it follows connection and authorization state,
 * registers server message callbacks, and starts games that move the app to the table scene. Init
 * wires up connection events, scene-switch handlers and persistent server callbacks, then runs the
 * lobby branch of OnSceneSwitched at once. Two coroutine tasks hand off to each other:
 * WaitForAuthorization does the connected setup and requests rooms, then starts WaitForDisconnect,
 * which restarts the first when authorization is lost or a logout ends. Every way into a game goes
 * through ToTable, which shows a waiting overlay and switches scenes once it has loaded.
 */
using System;
using System.Collections;
using logic;
using EventArgs = System.EventArgs;
using gameLogic.eventArgs;
using UI.Views.Lobby.Ladder;

namespace Assets.Scripts.UI
{
    using System.Collections.Generic;
    using AI.Durak;
    using AI.Durak.Personality;
    using Assets.GameMode;
    using Assets.Multiplayer;
    using Assets.Multiplayer.EventArguments;
    using Assets.Multiplayer.Rooms;
    using Assets.Multiplayer.Service;
    using Assets.Scripts.Config;
    using Assets.Scripts.Extensions;
    using Assets.Scripts.GameTableUI.Views.Views.Shared;
    using Assets.Scripts.Helpers;
    using Assets.Scripts.IncreasePrize;
    using Assets.Scripts.LobbyUI;
    using Assets.Scripts.LobbyUI.PurchaseResult;
    using Assets.Scripts.Logs;
    using Assets.Scripts.PlayerData;
    using Assets.Scripts.Services.Ladder;
    using Assets.Scripts.Services.Resources;
    using Assets.Scripts.Social;
    using Assets.Scripts.UI.Dialogs;
    using Assets.Scripts.UI.Tutorial;
    using Assets.Scripts.UI.UIScenes;
    using Assets.Scripts.UI.Views.Lobby.Activity;
    using Assets.Scripts.UI.Views.Lobby.Body;
    using Assets.Scripts.UI.Views.Lobby.CreateGame;
    using Assets.Scripts.UI.Views.Lobby.DailyBonus;
    using Assets.Scripts.UI.Views.Lobby.FriendList;
    using Assets.Scripts.UI.Views.Lobby.IncreasePrize;
    using Assets.Scripts.UI.Views.Lobby.ManualTableSetup;
    using Assets.Scripts.UI.Views.Lobby.Messages;
    using Assets.Scripts.UI.Views.Lobby.NextLeague;
    using Assets.Scripts.UI.Views.Lobby.NoChips;
    using Assets.Scripts.UI.Views.Lobby.Profile;
    using Assets.Scripts.UI.Views.MultipleConnect;
    using Assets.Scripts.UI.Views.Shared;
    using Assets.Scripts.UI.Views.Table.Chest;
    using Assets.Scripts.UI.Views.UIPool;
    using Assets.Scripts.VictoriousSeries;
    using Assets.VkApiForMobile.Scripts;
    using UINavigator.Core;
    using UINavigator.Core.UIViewComponents;
    using UnityEngine;
    using UnityEngine.Networking;
    using Newtonsoft.Json.Linq;
    using Firebase.Messaging;
    using global::Extensions.Tasks;
    using Facebook.Unity;
    using Leagues;
    using global::Zentenex.Architecture.BaseClasses;
    using global::Zentenex.Architecture.BaseClasses.Attributes;
    using global::Zentenex.Helper;
    using Scripts.Services;
    using Scripts.Timers;
    using global::Services.Ladder;
    using ServerTimeService;

    /// <summary>
    /// Used as a Unity component (it has a serialized field, instantiates prefabs and runs
    /// coroutines) and reached from elsewhere through InstanceBase&lt;LobbyManager&gt;.Instance.
    /// Its state flags are reset in the lobby branch of OnSceneSwitched, so one instance outlives
    /// several lobby and table visits.
    /// </summary>
    internal class LobbyManager : InstanceBase<LobbyManager>
    {
        public LobbyManager() { }

        /// <summary>
        /// Read through GetCacheValue and used only as the parent for a newly instantiated tutorial
        /// view when no object tagged TutorialView exists yet.
        /// </summary>
        [CacheProperty("TutorialWindow")]
        private Transform TutorialWindow => GetCacheValue(() => TutorialWindow);

        /// <summary>
        /// AttachTutorialTransformCoroutine keeps yielding until this prefab is assigned, so a
        /// missing reference stalls the tutorial attachment instead of failing.
        /// </summary>
        [SerializeField] private Transform _tutorialPrefab;

        /// <summary>
        /// Init turns this canvas on when it exists but is inactive in the hierarchy; Unity's
        /// implicit bool conversion makes a missing or destroyed transform skip that step.
        /// </summary>
        [CacheProperty("VkCanvas")]
        private Transform VkCanvas => GetCacheValue(() => VkCanvas);

        /// <summary>
        /// Raised after chips, avatar, name, free ad chips or bankrupt chips change, so listeners
        /// can redraw the player's profile info.
        /// </summary>
        public event EventHandler UserInfoChanged;
        /// <summary>
        /// Carries the server's room list arguments from the GetRooms and LobbyRoomChanged
        /// callbacks, or an empty GetRoomsEventArgs from ClearTables when the table scene is
        /// entered.
        /// </summary>
        public event EventHandler RoomChanged;
        public event EventHandler<VkInitEvent> VkInitStatusChanged;
        public event Action<long> ChipsChanged;
        public event Action IncreasePrizeTimeUpdated;
        public event Action<Views.Chests.NewChest[]> NewChestsAdded;
        public event Action FreeAdvChipsInfoObtained;
        /// <summary>
        /// Both delegates are supplied from outside; BeginQuickGame treats a null ObtainRoomsCount
        /// as zero rooms and a null ObtainRandomRoom as a reason to create a new room.
        /// </summary>
        public Func<int> ObtainRoomsCount { get; set; }
        public Func<Room> ObtainRandomRoom { get; set; }

        /// <summary>
        /// Set only by ShowDailyReward and never cleared in this class, so the daily bonus activity
        /// opens at most once per LobbyManager instance.
        /// </summary>
        private bool _isDailyBonusActive = false;
        /// <summary>
        /// Set by AttachToRoom, both CreateRoom overloads and ReturnToRoomCoroutine; BeginQuickGame
        /// and OnLobbyTableClicked refuse to start another game while it is set. Entering the lobby
        /// clears it.
        /// </summary>
        private bool _isAlreadyAttachedToRoom = false;
        /// <summary>
        /// True while a server maintenance notice is pending or shown; it also makes
        /// ShowConnectMessage return early so the two messages do not stack.
        /// </summary>
        private bool _isWorksOnServer = false;
        /// <summary>
        /// Records a relog request that arrived outside the lobby; OnSceneSwitched replays it on
        /// the next lobby entry and Relog clears it.
        /// </summary>
        private bool _needToRelog = false;
        private bool _isTableActivityShowed;
        /// <summary>
        /// Guards ShowWaitingSceneSwitchActivity so only one waiting overlay and one scene switch
        /// are requested per lobby visit.
        /// </summary>
        private bool _isAlreadyShowWaitingDialog;
        /// <summary>
        /// Created lazily on the first new-league check and then restarted for each later one, so
        /// only one such task object exists.
        /// </summary>
        private ITask _tryShowNextLeagueDialog;
        private ITask _waitDisconectedTask;
        private ITask _waitForAuthorization;

        private static int _countAuthorization = 0;

        public bool IsSelectTableActivityShowed => _isTableActivityShowed;

        /// <summary>
        /// Holds the maintenance text received while another scene was active, until
        /// OnSceneSwitched shows it in the lobby.
        /// </summary>
        private string _worksOnServerMessage;

        /// <summary>
        /// Need to show greeting tutorial at first game
        /// </summary>
        public static bool NeedToShowGreetingTutorial { get; set; } = false;

        /// <summary>
        /// Need to show daily bonus activity at Lobby scene loaded
        /// </summary>
        public static bool NeedToShowDailyBonus { get; set; } = false;

        /// <summary>
        /// Needs both the authorization flag and the transport connection; either being false
        /// counts as not connected for OnApplicationPause and OnTableActivityLoaded.
        /// </summary>
        private bool IsConnected
        {
            get
            {
                return AuthManager.Instance.IsAuthorized && MultiplayerController.Instance.IsConnected;
            }
        }

        /// <summary>
        /// Must run before any handler that calls Start or Stop on the two handoff tasks, since
        /// they are created here.
        /// </summary>
        public override void Init()
        {
            base.Init();
          
            this._waitDisconectedTask = new TaskCoroutine(WaitForDisconnect);
            this._waitForAuthorization = new TaskCoroutine(WaitForAuthorization);

            IncreasePrizeController.ConstructTimer();

            // The multiplayer Disconnected and Connected handlers added here are removed and added
            // again by the OnSceneSwitched call below, so each ends up attached only once.
            RoomFilterRules.FilterChanged += this.OnFilterChanged;
            MultiplayerController.Instance.Disconnected += this.OnDisconnected;
            MultiplayerController.Instance.Connected += this.OnConnected;

            // Each remove-then-add pair keeps the handler from being attached twice if this block
            // runs more than once.
            SceneSwitcher.Execute(() =>
            {
                var sceneSwicher = SceneSwitcher.Instance;
                sceneSwicher.SceneSwitched -= this.OnSceneSwitched;
                sceneSwicher.SceneSwitched += this.OnSceneSwitched;
                sceneSwicher.SceneSoonSwitched -= this.OnSceneSoonSwitched;
                sceneSwicher.SceneSoonSwitched += this.OnSceneSoonSwitched;
            });
            
            // Init runs the lobby branch directly rather than waiting for a SceneSwitched event,
            // so the first lobby gets the same setup as later returns to it.
            this.OnSceneSwitched(SceneSwitcher.Scene.Lobby);

            MultiplayerModel.Instance.AddCallback("ChestsAdded", this.OnChestAdded, true);
            MultiplayerModel.Instance.AddCallback("IncreasePrize", this.OnPrizeIncreased, true);
            MultiplayerModel.Instance.AddCallback("WorksOnServer", this.OnWorksOnServer, true);
            MultiplayerModel.Instance.AddCallback("Relog", this.OnNeedToRelog, true);
            // AuthError and BindProvider are removed before being added, so calling Init again
            // does not register the same handler a second time.
            MultiplayerModel.Instance.RemoveCallback("AuthError", this.OnAuthErrorOccured);
            MultiplayerModel.Instance.AddCallback("AuthError", this.OnAuthErrorOccured, false);
            MultiplayerModel.Instance.RemoveCallback("BindProvider", this.OnProviderBinded);
            MultiplayerModel.Instance.AddCallback("BindProvider", this.OnProviderBinded, false);

            // The canvas is activated only when it exists and is not already active in the
            // hierarchy.
            if (VkCanvas &&
                !VkCanvas.gameObject.activeInHierarchy)
            {
                VkCanvas.gameObject.SetActive(true);
            }
        }

        private void LoadFilters()
        {
            // Filters are loaded through ClientOnlySaver.Execute; RoomFilterRules.FilterChanged,
            // subscribed in Init, then triggers UpdateRooms whenever they change.
            ClientOnlySaver.Execute(RoomFilterRules.Load);
        }

        public void Start()
        {
            LoadFilters();
        }

        /// <summary>
        /// Only the ChestsAdded callback is removed here, and only when the model is still
        /// initialized, since reaching MultiplayerModel.Instance during teardown is guarded by that
        /// check.
        /// </summary>
        public void OnDestroy()
        {
            if (MultiplayerModel.IsInitialized)
                MultiplayerModel.Instance.RemoveCallback("ChestsAdded", OnChestAdded);

            this.StopCoroutinesAndTasks();

            RoomFilterRules.FilterChanged -= this.OnFilterChanged;
        }

        /// <summary>
        /// Only acts in the lobby: resuming the app (isPaused false) without both authorization and
        /// connection shows the no-connection message.
        /// </summary>
        public void OnApplicationPause(bool isPaused)
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
            {
                return;
            }

            if (!isPaused && !this.IsConnected)
            {
                this.ShowConnectMessage();
            }
        }

        /// <summary>
        /// StopAllCoroutines ends coroutines started on this component, such as the chest activity
        /// and Relog; the two handoff tasks are stopped separately through their own Stop.
        /// </summary>
        private void StopCoroutinesAndTasks()
        {
            StopAllCoroutines();

            this._waitDisconectedTask?.Stop();
            this._waitForAuthorization?.Stop();
        }

        /// <summary>
        /// Each disconnect is counted and routed to ShowConnectMessage, which stops the handoff
        /// tasks and clears the lobby callbacks.
        /// </summary>
        private void OnDisconnected(object sender, DisconnectedEventArgs e)
        {
            GameRecorder.PushEvent($"LobbyManager:: OnDisconnected");
            _countAuthorization++;
            this.ShowConnectMessage();
        }
        /// <summary>
        /// A new connection starts the authorization wait, which does the connected setup once
        /// authorization finishes.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            GameRecorder.PushEvent($"LobbyManager:: OnConnected(waitForAuthorizationRunning: {this._waitForAuthorization.IsRunning})");
            this._waitForAuthorization.Start();
        }

        /// <summary>
        /// Decides which handoff task runs based on the state at load time, then does the one-off
        /// lobby work: increase-prize timer check, daily bonus, pending chests and Facebook SDK
        /// activation.
        /// </summary>
        public void OnTableActivityLoaded()
        {
            // Already connected: the setup runs now, the authorization wait is stopped so it does
            // not repeat the setup, and the disconnect watcher takes over.
            if (this.IsConnected)
            {
                this.OnConnectedInit();
                this._waitForAuthorization.Stop();
                this._waitDisconectedTask.Start();
            }
            else
            {
                // Not connected: the message is shown and the authorization wait is started, so
                // the setup runs later when authorization arrives.
                this.ShowConnectMessage();
                this._waitDisconectedTask.Stop();
                this._waitForAuthorization.Start();
            }

            IncreasePrizeController.CheckLobbyTimer();
            // This is a one-shot subscription: OnViewChanged removes itself, so the first
            // navigation away from this activity stops the increase-prize timer.
            NavigationController.Instance.ViewChanged += this.OnViewChanged;

            if (NeedToShowDailyBonus)
            {
                // The static flag is cleared before showing, so a later lobby load does not open
                // the bonus again.
                NeedToShowDailyBonus = false;
                ShowDailyReward();
            }

            if (PlayerDataStorage.IsUnopenedChests)
            {
                // The flag is cleared before the request, so the server is asked for the chests
                // only once per flag set.
                PlayerDataStorage.IsUnopenedChests = false;

                MultiplayerController.Instance.ReceiveChests();
            }

            if (!FB.IsInitialized)
            {
                // ActivateApp is passed as the init callback, so activation happens only after the
                // SDK finishes initializing; when it is already initialized it is activated
                // directly.
                FB.Init("YOUR_FACEBOOK_APP_ID", null, false, true, false, false, false, null, "en_US", null, FB.ActivateApp);
            }
            else
            {
                FB.ActivateApp();
            }



            // Set last; the deferred task in OnSceneSwitched and
            // ShowLadderCompletedDialogCoroutine both wait for this flag.
            _isTableActivityShowed = true;
        }

        /// <summary>
        /// Removes itself so it fires once per OnTableActivityLoaded subscription.
        /// </summary>
        private void OnViewChanged()
        {
            NavigationController.Instance.ViewChanged -= this.OnViewChanged;

            IncreasePrizeController.StopIncreaseTimer();
        }

        public void ShowIncreaseChipsActivity()
        {
            var activity = UINavigatorData.GetViewByType<IncreasePrizeActivity>();

            NavigationController.Instance.Show(activity);
        }

        private void OnSceneSoonSwitched(SceneSwitcher.Scene scene)
        {
        }

        /// <summary>
        /// Runs on every scene switch: the table-activity flag is reset and the connection handlers
        /// are removed; only the lobby branch adds them back, so while on the table disconnects are
        /// not handled here.
        /// </summary>
        private void OnSceneSwitched(SceneSwitcher.Scene scene)
        {
            Debug.Log($"LobbyManager::OnSceneSwitched({scene})");
            this._isTableActivityShowed = false;
            MultiplayerController.Instance.Disconnected -= OnDisconnected;
            MultiplayerController.Instance.Connected -= OnConnected;

            switch (scene)
            {
                case SceneSwitcher.Scene.Lobby:
                    LobbyNoConnectionsController.Lock("Lobby", false);
                    _isAlreadyShowWaitingDialog = false;

                    // A maintenance notice that arrived while on the table is shown now, using the
                    // message stored by OnWorksOnServer.
                    if (_isWorksOnServer)
                    {
                        ShowWorksOnServerMessage(_worksOnServerMessage);
                    }

                    // Replays a relog request that arrived outside the lobby; in the lobby
                    // OnNeedToRelog starts Relog directly.
                    if (_needToRelog)
                    {
                        OnNeedToRelog(EventArgs.Empty);
                    }

                    NavigationController.Instance.AttachNavigationMap(ConfigManager.Instance.NavigationMaps["LobbyNavigationMap"]);

                    // Lobby messages are processed again, and data receiving stays off until a
                    // room is attached or created, where it is turned back on.
                    MultiplayerController.Instance.SkipMessages = false;
                    MultiplayerController.Instance.Disconnected -= OnDisconnected;
                    MultiplayerController.Instance.Disconnected += OnDisconnected;
                    MultiplayerController.Instance.Connected -= OnConnected;
                    MultiplayerController.Instance.Connected += OnConnected;
                    MultiplayerModel.Instance.ChangeDataReceivingState(false);

                    _isAlreadyAttachedToRoom = false;

                    // The shared lobby UI scene is looked up now, and the deferred task's
                    // condition reads its active state.
                    var uiScene = SharedUISceneHelper.Get("SharedLobbyUI");

                    // The task is given the body and a condition; the condition requires the
                    // shared lobby UI to be active and OnTableActivityLoaded to have set
                    // _isTableActivityShowed.
                    new global::Extensions.Tasks.Task(() =>
                    {
                        // A carried-over authorization takes precedence: the relogin activity is
                        // shown and the ladder and kick checks are skipped for this lobby entry.
                        if (ScenesSharedData.IsAlreadyAuthorized)
                        {
                            ScenesSharedData.IsAlreadyAuthorized = false;

                            var reloginView = UINavigatorData.GetViewByType<LobbyUI.Relogin.ReloginActivity>();

                            NavigationController.Instance.Show(reloginView);
                        }
                        else if (InstanceBase<AuthManager>.IsInitialized && InstanceBase<AuthManager>.Instance.IsAuthorized)
                        {
                            InstanceBase<LadderManager>.Instance.GetLadderLeaderboard();

                            // The kick notice is shown once, because the shared flag is cleared
                            // before the dialog is requested.
                            if (ScenesSharedData.IsPlayerKicked)
                            {
                                ScenesSharedData.IsPlayerKicked = false;

                                ShowViewHandler.ShowContentDialog<CommonMessageView>("KickedDialog", "MESSAGE_COMMON_HEADER", (contentDialog, go) =>
                                    {
                                        go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>()
                                        {
                                            { "Text", ResourcesService.Translate("MESSAGE_KICKED_TEXT") },
                                            { "ShowSpinner", false }
                                        });
                                    },
                                    true);
                            }
                        }

                        // The demonstration flag is cleared on every lobby entry, so
                        // BeginQuickGame only takes the demonstration path when it is set again
                        // afterward.
                        ScenesSharedData.IsDemonstrationGame = false;

                        if (TutorialController.IsInitialized && !TutorialController.Instance.IsCompletelyFinished)
                        {
                            AttachTutorialTransform();
                        }

                        VictoriousSeries.CheckFromRateVictoriousSeries();
                    },
                        () => uiScene.Instance.IsActive && _isTableActivityShowed
                    ).StartDeferred();

                    break;

                // Leaving for the table mutes lobby messages, empties the room list for listeners,
                // drops the lobby callbacks and stops the handoff tasks and coroutines.
                case SceneSwitcher.Scene.Table:
                    MultiplayerController.Instance.SkipMessages = true;
                    TutorialController.Instance.IsDemoGamePassed = true;
                    this.SetupSkipMessages();
                    this.ClearTables();
                    this.ClearLobbyCallbacks();
                    this.StopCoroutinesAndTasks();

                    break;
            }
        }

        private void SetupSkipMessages()
        {
            // Only LobbyRoomChanged is added to the skip list, so room list updates are ignored
            // while a game is in progress.
            MultiplayerController.Instance.UpdateSkippedMessages(new logic.List<string>()
            {
                "LobbyRoomChanged"
            });
        }

        private void ClearTables()
        {
            // An empty room list makes RoomChanged listeners clear their tables.
            RoomChanged?.Invoke(this, new GetRoomsEventArgs(new List<Room>()));
        }

        /// <summary>
        /// Loops each frame until AuthManager exists and is either authorized or in the logout
        /// state. After setup it hands control to WaitForDisconnect.
        /// </summary>
        private IEnumerator WaitForAuthorization()
        {
            Debug.Log($"LobbyManager::WaitForAuthorization");
            while (!InstanceBase<AuthManager>.IsInitialized ||
                   !(InstanceBase<AuthManager>.Instance.IsAuthorized || InstanceBase<AuthManager>.Instance.IsLogoutState))
            {
                yield return null;
            }

            SyrinoLogger.Log("WaitForAuthorization");

            this.OnConnectedInit();
            // UpdateRooms returns at once when not authorized, so leaving the loop in the logout
            // state does not request rooms.
            this.UpdateRooms();

            // A running disconnect watcher gets one extra frame; if it is still running after that
            // it is left alone rather than started a second time.
            if (this._waitDisconectedTask.IsRunning)
            {
                yield return null;
            }

            if (!this._waitDisconectedTask.IsRunning)
            {
                this._waitDisconectedTask.Start();
            }
        }

        /// <summary>
        /// Runs the connected setup. A pending game to resume wins over returning to the last room,
        /// which wins over joining an invite room, and each runs only in the lobby while no
        /// push-notification transition to the table is in progress. Any exception is logged by
        /// message and swallowed.
        /// </summary>
        private void OnConnectedInit()
        {
            try
            {
                LobbyNoConnectionsController.Hide();

                this.UpdateChipsAmount(PlayerDataStorage.Chips);
                this.SetLobbyCallbacks();
                MultiplayerController.Instance.GetChips();

                if (!string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId))
                {
                    // The continue callbacks are registered before ContinueGame is sent below, and
                    // they are registered even when the scene check then skips the request.
                    MultiplayerModel.Instance.AddCallback(global::model.CallbackType.TableSetupFinished, this.OnGameContinue, false);
                    MultiplayerModel.Instance.AddCallback("NoGameToContinue", this.OnNoGameToContinue, true);
                }

                if (SceneSwitcher.Instance.CurrentScene == SceneSwitcher.Scene.Lobby && 
                    !FirebaseMessagesController.IsTransitionToTableInProgress)
                {
                    if (!string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId))
                    {
                        MultiplayerController.Instance.ContinueGame(PlayerDataStorage.ContinueGameId);
                        // Each stored id or room is cleared right after its request, so the next
                        // connect does not repeat it.
                        PlayerDataStorage.ContinueGameId = null;
                    }

                    else if (!string.IsNullOrEmpty(PlayerDataStorage.LastRoomId))
                    {
                        MultiplayerModel.Instance.AddCallback("ReturnToRoom", this.OnReturnToRoom, true);
                        MultiplayerController.Instance.ReturnToRoom(PlayerDataStorage.LastRoomId);
                        PlayerDataStorage.LastRoomId = null;
                    }
                    else if (PlayerDataStorage.InviteRoom != null)
                    {
                        this.OnLobbyTableClicked(PlayerDataStorage.InviteRoom);
                        PlayerDataStorage.InviteRoom = null;
                    }
                }
            }
            catch (Exception e)
            {
                SyrinoLogger.Log("LobbyManager::OnConnectedInit: " + e.Message);
            }
        }

        private IEnumerator WaitForDisconnect()
        {
            // Started in the logout state, this waits for that state to end (a relogin); otherwise for
            // the authorization to be lost.
            bool isLogout = InstanceBase<AuthManager>.IsInitialized && InstanceBase<AuthManager>.Instance.IsLogoutState;
            // The wait mode is fixed at start, so a watcher started in logout state ends on
            // relogin, and one started while authorized ends when authorization drops.
            while (!InstanceBase<AuthManager>.IsInitialized ||
                   (isLogout ? InstanceBase<AuthManager>.Instance.IsLogoutState : InstanceBase<AuthManager>.Instance.IsAuthorized))
                yield return null;

            // Mirrors the tail of WaitForAuthorization: one frame of grace for a running
            // authorization wait, then it is started only if it has stopped.
            if (this._waitForAuthorization.IsRunning)
            {
                yield return null;
            }

            if (!this._waitForAuthorization.IsRunning)
            {
                this._waitForAuthorization.Start();
            }
        }

        /// <summary>
        /// Each call starts a new coroutine task; the coroutine reuses an existing TutorialView
        /// object, so repeated calls do not create extra views.
        /// </summary>
        private void AttachTutorialTransform()
        {
            if (TutorialController.Instance.IsCompletelyFinished == false)
            {
                TaskCoroutine tutorialTransformGetter = new TaskCoroutine(AttachTutorialTransformCoroutine);

                tutorialTransformGetter.Start();
            }
        }

        private IEnumerator AttachTutorialTransformCoroutine()
        {
            // Loops while IsDestroy() returns true or the prefab is unassigned.
            while (this.IsDestroy() || _tutorialPrefab == null)
            {
                yield return null;
            }

            // The tag lookup finds a view left from an earlier lobby visit; only when none exists
            // is the prefab instantiated under TutorialWindow and given that name and tag.
            GameObject tutorialGo = GameObject.FindGameObjectWithTag("TutorialView");

            if (tutorialGo == null)
            {
                tutorialGo = Instantiate(_tutorialPrefab.gameObject, TutorialWindow, false);
                tutorialGo.name = "TutorialView";
                tutorialGo.tag = "TutorialView";
            }

            // The pages transform is handed over through TutorialController.Execute, tied to the
            // Lobby scene.
            TutorialController.Execute(() =>
            {
                TutorialController.Instance.SetPagesTransform(tutorialGo.transform, SceneSwitcher.Scene.Lobby);
            });
        }

        private void OnLobbyRoomChanged(EventArgs args)
        {
            RoomChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Does nothing when not authorized. Otherwise the saved filters are sent with the current
        /// league name, and with the previous league name only when there is one.
        /// </summary>
        public void UpdateRooms()
        {
            if (!AuthManager.Instance.IsAuthorized)
            {
                return;
            }

            RoomFilter filter = RoomFilterRules.GetFilters();

            filter.CurrentLeague = LeaguesManager.Instance.CurrentLeague.Name;

            if (LeaguesManager.Instance.PreviousLeague != null)
            {
                filter.PreviousLeague = LeaguesManager.Instance.PreviousLeague.Name;
            }

            MultiplayerController.Instance.GetRooms(filter);
        }

        /// <summary>
        /// Handles TableSetupFinished for a resumed game: it starts the switch to the table,
        /// rebuilds CurrentRoom from the received state, removes both continue callbacks, and
        /// stores the arguments in ContinueGameData for use after the switch.
        /// </summary>
        private void OnGameContinue(EventArgs args)
        {
            this.ToTable(true);
            var data = args as TableSetupFinishedEventArgs;

            SyrinoLogger.Log("OnGameContinue");
            PlayerDataStorage.CurrentRoom = new Room("continueGame")
            {
                Players = data.State.Players,
                Bet = data.State.Bet,
                CardsCount = data.State.CardsCount,
                GameKind = data.State.GameKind,
                PlayersExpected = data.State.PlayersCount
            };

            GameLogicSelector.GameMode = GameModeType.Multiplayer;
            // Passing null as the handler removes the callbacks registered for these names in
            // OnConnectedInit, so a later setup does not trigger this path again.
            GameLogicSelector.Model.RemoveCallback(global::model.CallbackType.TableSetupFinished, null);
            GameLogicSelector.Model.RemoveCallback("NoGameToContinue", null);

            PlayerDataStorage.ContinueGameData = data;
        }

        /// <summary>
        /// Recording starts only when beginRecorod is true and the recorder asks for the next game
        /// or a loop. The scene switch is run by the waiting overlay once it has loaded, so if
        /// ShowWaitingSceneSwitchActivity returns early, this call does not switch scenes.
        /// </summary>
        private void ToTable(bool beginRecorod)
        {
            if (beginRecorod)
            {
                if (GameRecorder.RecordNextGame || GameRecorder.IsRecordLoop)
                {
                    GameRecorder.StartRecord();
                }
            }


            // Locking the no-connection panel keeps it from covering the transition.
            LobbyNoConnectionsController.Lock("Lobby", true);

            this.ShowWaitingSceneSwitchActivity(() =>
            {
                SceneSwitcher.Instance.Switch(SceneSwitcher.Scene.Table);
            });
            PlayerDataStorage.InviteRoom = null;
        }

        /// <summary>
        /// No game to resume: both continue callbacks are removed and the room list is requested
        /// instead.
        /// </summary>
        private void OnNoGameToContinue(EventArgs args)
        {
            GameLogicSelector.Model.RemoveCallback(global::model.CallbackType.TableSetupFinished, null);
            GameLogicSelector.Model.RemoveCallback("NoGameToContinue", null);
            this.UpdateRooms();
        }
        public void GiveTutorialChips()
        {
            MultiplayerController.Instance.GiveTutorialChips();
        }

        /// <summary>
        /// Example: with 500 chips and a bet of 1000 the shop opens and nothing else happens; with
        /// 1000 chips the table switch starts, filters are saved and the manual-setup room is
        /// created.
        /// </summary>
        public void CreateNewRoomWithManualSetup(Room room, ManualSetupData manualSetupData)
        {
            if (PlayerDataStorage.Chips < room.Bet)
            {
                LobbyShowViewHandler.ShowShopActivity();

                return;
            }

            this.ToTable(true);
            GameLogicSelector.GameMode = GameModeType.Multiplayer;
            ClientOnlySaver.Instance.Save();
            this.CreateRoom(room, manualSetupData);
        }

        private void OnFilterChanged(object sender, EventArgs eventArgs)
        {
            this.UpdateRooms();
        }

        /// <summary>
        /// Example: with 3 rooms listed, ObtainRandomRoom set and a public first filter entry, the
        /// player joins a random room; with 0 rooms, a null delegate, a private filter, or a random
        /// room that comes back null, a new room is created instead. ToTable runs before either
        /// request.
        /// </summary>
        public void BeginQuickGame()
        {
            if (this._isAlreadyAttachedToRoom)
            {
                return;
            }

            Debug.LogWarning($"LobbyManager::BeginQuickGame() IsDemonstrationGame: {ScenesSharedData.IsDemonstrationGame}");
			if (ScenesSharedData.IsDemonstrationGame)
            {
                this.ToTable(false);
                this.BeginDemonstrationGame();

                return;
            }

            GameLogicSelector.GameMode = GameModeType.Multiplayer;

            this.ToTable(true);
            int roomsCount = 0;

            if (this.ObtainRoomsCount != null)
            {
                roomsCount = this.ObtainRoomsCount();
            }

            var filterRules = RoomFilterRules.GetFilters();
            // Only the first entry of each filter list is used, here and when building the new
            // room.
            var isPrivateRoomFilter = filterRules.Accessibility[0] == "Private";
            bool needToCreateNewRoom = roomsCount == 0 || this.ObtainRandomRoom == null || isPrivateRoomFilter;

            Debug.LogWarning($"LobbyManager::BeginQuickGame() NeedToCreateNewRoom: {needToCreateNewRoom}");
            if (!needToCreateNewRoom)
            {
                var room = this.ObtainRandomRoom();

                if (room == null)
                {
                    needToCreateNewRoom = true;
                }
                else
                {
                    AnalyticsManager.Instance.SendGameInfoStartEvent(AnalyticsManager.FirstGamesStart.AttachToRandomTable);

                    MultiplayerModel.Instance.ChangeDataReceivingState(true);

                    this.AttachToRoom(room, true);                    
                }
            }

            if (needToCreateNewRoom)
            {
                Debug.LogWarning($"LobbyManager::BeginQuickGame() NeedToCreateNewRoom: {true}");

                AnalyticsManager.Instance.SendGameInfoStartEvent(AnalyticsManager.FirstGamesStart.CreateOwnGame);

                // The bet is the current league's bet converted through its string form, so a
                // league bet of 1000 becomes 1000; game kind, cards and players come from the
                // first filter entries.
                var darkRoom = new Room("newRoom")
                {
                    GameKind = filterRules.GameKinds[0],
                    CardsCount = int.Parse(filterRules.CardsCount[0]),
                    PlayersExpected = int.Parse(filterRules.PlayersCount[0]),
                    Bet = int.Parse(LeaguesManager.Instance.CurrentLeague.Bet.ToString()),
                    IsPrivate = isPrivateRoomFilter,
                };

                ClientOnlySaver.Instance.Save();
                this.CreateRoom(darkRoom, isPrivateRoomFilter);                
            }
        }

        /// <summary>
        /// Marks the manager as attached and stores CurrentRoom before the request, so a second
        /// click or quick game is refused while this one is pending.
        /// </summary>
        private void AttachToRoom(Room room, bool isQuickGame = false)
        {
            this._isAlreadyAttachedToRoom = true;
            PlayerDataStorage.CurrentRoom = room;

            MultiplayerModel.Instance.ChangeDataReceivingState(true);

            GameLogicSelector.Controller.AttachToRoom(room);
        }

        /// <summary>
        /// The private flag is also written to a static on InviteToTableGameUI, and the room is
        /// created under the current league name.
        /// </summary>
        private void CreateRoom(Room room, bool isPrivate)
        {
            this._isAlreadyAttachedToRoom = true;
            PlayerDataStorage.CurrentRoom = room;

            Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI.InviteToTableGameUI.IsPrivateRoomCreator = isPrivate;

            MultiplayerController.Instance.CreateRoom(room, LeaguesManager.Instance.CurrentLeague.Name, isPrivate);
            MultiplayerModel.Instance.ChangeDataReceivingState(true);
        }

        /// <summary>
        /// Same bookkeeping as the other overload, but the room is created with the manual deal and
        /// no private flag is recorded.
        /// </summary>
        private void CreateRoom(Room room, ManualSetupData manualSetupData)
        {
            this._isAlreadyAttachedToRoom = true;
            PlayerDataStorage.CurrentRoom = room;

            MultiplayerController.Instance.CreateRoomWithManualSetup(room, manualSetupData);
            MultiplayerModel.Instance.ChangeDataReceivingState(true);
        }

        /// <summary>
        /// Sets up a single-player demonstration: a bot personality is registered, a fixed deck,
        /// trump, hands and roles are written as debug_ settings with a two-player room and zero
        /// bet, and the settings are saved before BeginGameWithBots starts it.
        /// </summary>
        private void BeginDemonstrationGame()
        {
            GameLogicSelector.GameMode = GameModeType.Singleplayer;

            BotFactory.Execute(() =>
            {
                BotFactory.Instance.SetPersonality("Даша", new DashaBot());
            });

            var data = new ManualSetupData
            {
                DeckCards = "6D;10C;6H",
                TrumpCard = "AS",
                PlayersCards = new List<string>
                {
                    "8D;QS;QC;QD;7C;9H",
                    "7D;10H;JH;QH;6C;8H"
                },
                PlayersRoles = new List<string>
                {
                    "D", "A"
                }
            };

            var room = new Room("singleplayer")
            {
                GameKind = global::model.GameKind.Throwing,
                CardsCount = 16,
                PlayersExpected = 2,
                Bet = 0,
            };

            ClientOnlySaver.Instance.SmartHashtable.SetString("debug_manualSetup", "True");
            ClientOnlySaver.Instance.SmartHashtable.SetString("debug_cardsInDeck", data.DeckCards);
            ClientOnlySaver.Instance.SmartHashtable.SetString("debug_trump", data.TrumpCard);
            ClientOnlySaver.Instance.SmartHashtable.SetString("debug_playersCount", room.PlayersExpected.ToString());
            ClientOnlySaver.Instance.SmartHashtable.SetString("debug_cardsCount", room.CardsCount.ToString());
            ClientOnlySaver.Instance.SmartHashtable.SetString("debug_gameKind", room.GameKind);
            // Keys are numbered from 1: i = 0 writes debug_playerCards1 and debug_playerRole1.
            // PlayersRoles must have at least as many entries as PlayersCards.
            for (int i = 0; i < data.PlayersCards.Count; i++)
            {
                ClientOnlySaver.Instance.SmartHashtable.SetString($"debug_playerCards{i + 1}", data.PlayersCards[i]);
                ClientOnlySaver.Instance.SmartHashtable.SetString($"debug_playerRole{i + 1}", data.PlayersRoles[i]);
            }
            ClientOnlySaver.Instance.Save();

            this.BeginGameWithBots(room);
        }

        /// <summary>
        /// Builds a zero-bet single-player room from the first entry of each saved filter list.
        /// </summary>
        public void BeginGameWithBots()
        {
            var rules = RoomFilterRules.GetFilters();
            Room room = new Room("singleplayer")
            {
                GameKind = rules.GameKinds[0],
                CardsCount = int.Parse(rules.CardsCount[0]),
                PlayersExpected = int.Parse(rules.PlayersCount[0]),
                Bet = 0,
            };

            this.BeginGameWithBots(room);
        }

        /// <summary>
        /// Bot games skip recording (ToTable with false), and a missing player name or id gets a
        /// fixed default before the settings are saved.
        /// </summary>
        public void BeginGameWithBots(Room room)
        {
            GameLogicSelector.GameMode = GameModeType.Singleplayer;

            PlayerDataStorage.CurrentRoom = room;

            ControllerAdapter.Instance.Init();

            this.ToTable(false);

            PlayerDataStorage.PlayerName = PlayerDataStorage.PlayerName ?? "Аноним";
            PlayerDataStorage.PlayerId = PlayerDataStorage.PlayerId ?? "TempPlayer";

            ClientOnlySaver.Instance.Save();
        }

        /// <summary>
        /// One-shot handler: it removes its own callback. A returned room switches to the table in
        /// multiplayer mode; an empty reply refreshes the room list instead.
        /// </summary>
        private void OnReturnToRoom(EventArgs args)
        {
            MultiplayerModel.Instance.RemoveCallback("ReturnToRoom", null);
            var roomArgs = args as RoomUpdatedEventArgs;
            if (roomArgs != null &&
                roomArgs.Room != null)
            {
                GameLogicSelector.GameMode = GameModeType.Multiplayer;
                PlayerDataStorage.CurrentRoom = roomArgs.Room;
                this.ToTable(true);

                GameRecorder.ReturnToRoom(roomArgs);
                this.ReturnToRoomCoroutine(roomArgs);
            }
            else
            {
                this.UpdateRooms();
            }
        }

        /// <summary>
        /// Runs synchronously: it only marks the room as attached and turns data receiving back on.
        /// </summary>
        private void ReturnToRoomCoroutine(RoomUpdatedEventArgs e)
        {
            this._isAlreadyAttachedToRoom = true;
            MultiplayerModel.Instance.ChangeDataReceivingState(true);
        }

        /// <summary>
        /// Compares chips with the current league bet; 1000 chips against a 1000 bet is enough
        /// (&gt;=), while 999 opens the shop.
        /// </summary>
        public void ShowNewGameActivity()
        {
            if (PlayerDataStorage.Chips >= LeaguesManager.Instance.CurrentLeague.Bet)
            {
                AnalyticsManager.Instance.SendGameInfoStartEvent(AnalyticsManager.FirstGamesStart.NewGameButtonClicked);

                var activity = UINavigatorData.GetViewByType<BeginGameActivity>();
                NavigationController.Instance.Show(activity);
            }
            else
            {
                LobbyShowViewHandler.ShowShopActivity();

                return;
            }
        }

        /// <summary>
        /// Unlike ShowNewGameActivity, a shortfall here opens NoChipsActivity rather than the shop.
        /// Example: 200 chips against a 500 bet returns false.
        /// </summary>
        private bool ValidateChipsCount(Room room)
        {
            if (PlayerDataStorage.Chips < room.Bet)
            {
                var noChipsActivity = UINavigatorData.GetViewByType<NoChipsActivity>();
                NavigationController.Instance.Show(noChipsActivity);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Also reached from OnConnectedInit for an invite room. A null or unavailable room, or an
        /// existing attachment, refreshes the room list instead of joining.
        /// </summary>
        public void OnLobbyTableClicked(Room room)
        {
            if (room == null || !room.IsAvaible == true || this._isAlreadyAttachedToRoom)
            {
                this.UpdateRooms();
                return;
            }

            if (!this.ValidateChipsCount(room))
            {
                return;
            }

            AnalyticsManager.Instance.SendGameInfoStartEvent(AnalyticsManager.FirstGamesStart.LobbyTableClicked);

            GameLogicSelector.GameMode = GameModeType.Multiplayer;

            this.ToTable(true);

            ClientOnlySaver.Instance.Save();
            this.AttachToRoom(room);
        }

        /// <summary>
        /// Shows the server's ad error text in a warning dialog without a spinner.
        /// </summary>
        private void OnAdErrorOccurred(EventArgs args)
        {
            var e = args as StringDataEventArgs;

            ShowViewHandler.ShowContentDialog<CommonMessageView>("AdErrorDialog", "MESSAGE_WARNING_HEADER", (contentDialog, go) =>
                {
                    go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>()
                    {
                        { "Text", e.Data },
                        { "ShowSpinner", false }
                    });
                },
                true);
        }

        /// <summary>
        /// Local updates go through the same handler as the server's UpdateChipsAmount callback, so
        /// both paths store the value and raise the same events.
        /// </summary>
        public void UpdateChipsAmount(long chips)
        {
            this.OnChipsAmountUpdated(new UpdateChipsAmountEventArgs(chips));
        }

        /// <summary>
        /// Stores the chips, then raises UserInfoChanged before ChipsChanged, then checks for a
        /// newly reached league. Handlers are copied to locals before their null checks.
        /// </summary>
        private void OnChipsAmountUpdated(EventArgs args)
        {
            var chipsArgs = args as UpdateChipsAmountEventArgs;

            PlayerDataStorage.Chips = chipsArgs.Chips;
            SyrinoLogger.Log("Chips updated: " + chipsArgs.Chips);

            var chipsChanged = ChipsChanged;
            var userInfoChanged = UserInfoChanged;

            userInfoChanged?.Invoke(this, EventArgs.Empty);

            chipsChanged?.Invoke(chipsArgs.Chips);

            ProcessNewAvailableBetCheck();
        }

        /// <summary>
        /// Example: LastMaxLeague 2 and GetMaxLeague(false) returning 3 with no pending resumed
        /// game stores 3 and starts the dialog task; the next call with 3 does nothing. While a
        /// resumed game is pending, LastMaxLeague is not updated, so the check is repeated on a
        /// later chips update.
        /// </summary>
        private void ProcessNewAvailableBetCheck()
        {
            var maxLeagueId = LeaguesManager.Instance.GetMaxLeague(false);

            bool needCheckForNewChips = maxLeagueId > LeaguesManager.Instance.LastMaxLeague && string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId);
            
            if (needCheckForNewChips)
            {
                LeaguesManager.Instance.LastMaxLeague = maxLeagueId;

                if (this._tryShowNextLeagueDialog == null)
                {
                    // The dialog waits until the table selection activity is current and fully
                    // shown and no tutorial is showing.
                    Func<bool> showNextLeagueGameCondition = () =>
                        InstanceBase<LobbyManager>.IsInitialized &&
                        NavigationController.Instance != null && NavigationController.Instance.CurrentView != null &&
                        NavigationController.Instance.CurrentView.MapName == typeof(SelectTableActivity).Name &&
                        NavigationController.Instance.CurrentView.ViewState == UIView.State.Shown &&
                        !InstanceBase<TutorialController>.Instance.IsShowing;

                    this._tryShowNextLeagueDialog = new Task(this.CreateNextLeagueDialog, showNextLeagueGameCondition);
                }

                this._tryShowNextLeagueDialog.Start();
            }
        }

        /// <summary>
        /// Returns without showing when the dialog is already active or a command for it is already
        /// queued, so restarts of the task do not stack dialogs.
        /// </summary>
        private void CreateNextLeagueDialog()
        {
            var navigation = NavigationController.Instance;

            const string viewMapName = nameof(NextLeagueDialog);
            if (navigation.IsViewActive(viewMapName) || navigation.IsHaveCommandForView(viewMapName))
            {
                return;
            }

            var currentView = UINavigatorData.GetViewByType<NextLeagueDialog>();

            navigation.Show(currentView);
        }

        public void CheckVkInitStatus()
        {
            // Reports whether the VK platform is authenticated to VkInitStatusChanged listeners.
            this.VkInitStatusChanged?.Invoke(this, new VkInitEvent(SocialManager.UnsafeGetPlatform<VkSocialPlatform>("VkSocialPlatform").IsAuthenticated));
        }

        /// <summary>
        /// Raises UserInfoChanged and sends the sprite to the server only when isNew; storing it in
        /// PlayerDataStorage is left to the caller, as DownloadAvatarCoroutine does.
        /// </summary>
        public void SetupAvatar(Sprite avatar, bool isNew = false)
        {
            EventHandler tempEvent = UserInfoChanged;

            if (tempEvent != null)
            {
                tempEvent(this, EventArgs.Empty);
            }
            if (isNew)
            {
                MultiplayerController.Instance.SendAvatar(avatar);
            }
        }

        /// <summary>
        /// The download runs as a coroutine task; setupAvatarAfterLoad makes it also send the
        /// avatar to the server.
        /// </summary>
        public void DownloadAvatar(String avatarUrl, bool setupAvatarAfterLoad = false)
        {
            var task = new TaskCoroutine(() => DownloadAvatarCoroutine(avatarUrl, setupAvatarAfterLoad));
            task.Start();
        }

        /// <summary>
        /// A cached sprite skips the download. On a miss the texture is fetched, errors are logged
        /// locally and remotely, and the request is disposed in finally. Without a sprite the
        /// coroutine stops silently; otherwise the sprite is stored and UserInfoChanged is raised.
        /// </summary>
        private IEnumerator DownloadAvatarCoroutine(String avatarUrl, bool setupAvatarAfterLoad)
        {
            var avatarsCache = DefaultAvatarsCache.Instance;
            Sprite sprite = avatarsCache.GetAvatar(avatarUrl);

            if (sprite == null)
            {
                UnityWebRequest www = UnityWebRequestTexture.GetTexture(avatarUrl);

                var textureRequest = www.SendWebRequest();

                // Polls each frame until the request finishes or a network or HTTP error is
                // reported.
                while (!textureRequest.isDone && !www.isNetworkError && !www.isHttpError)
                {
                    yield return null;
                }

                try
                {
                    if (www.isNetworkError || www.isHttpError)
                    {
                        var message = "Erorr load texture (Unity): " + www.error;
                        SyrinoLogger.LogError(message);
                        if (RemoteLogger.IsInitialized)
                        {
                            RemoteLogger.Instance.LogMessage("download_avatar_error", message);
                        }
                    }
                    else
                    {
                        // The 4x4 texture is only a starting size; LoadImage resizes it to the
                        // downloaded image, so a 200x200 image gives a rect of (0, 0, 200, 200),
                        // centered pivot and one pixel per unit.
                        Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                        texture.LoadImage(www.downloadHandler.data);
                        Rect rec = new Rect(0, 0, texture.width, texture.height);
                        sprite = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 1);
                    }
                }
                catch (Exception e)
                {
                    var message = "Erorr load texture: " + e.Message;
                    SyrinoLogger.LogError(message);
                    if (RemoteLogger.IsInitialized)
                    {
                        RemoteLogger.Instance.LogMessage("download_avatar_error", message);
                    }
                }
                finally
                {
                    // Equals(null) is Unity's style of null test and is checked along with the
                    // plain reference test before disposing.
                    if (www != null && !www.Equals(null))
                    {
                        www.Dispose();
                    }
                }
            }

            if (sprite == null)
            {
                yield break;
            }

            PlayerDataStorage.AvatarImage = sprite;

            if (setupAvatarAfterLoad)
            {
                SetupAvatar(sprite, true);
            }

            EventHandler tempEvent = UserInfoChanged;
            if (tempEvent != null)
            {
                tempEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stores the name, notifies listeners, and saves it under the playerName key through
        /// SmartHashtable.Save.
        /// </summary>
        public void ChangeName(string playerName)
        {
            PlayerDataStorage.PlayerName = playerName;
            
            EventHandler tempEvent = UserInfoChanged;

            if (tempEvent != null)
            {
                tempEvent(this, EventArgs.Empty);
            }

            ClientOnlySaver.Instance.SmartHashtable.SetString("playerName", playerName);
            ClientOnlySaver.Instance.SmartHashtable.Save();
        }

        /// <summary>
        /// Skipped while the panel is already shown, a maintenance notice is active, or a scene
        /// switch is pending. Otherwise the tasks stop and the lobby callbacks are dropped, but the
        /// panel appears only when the transport is down and the player is not logging out.
        /// </summary>
        private void ShowConnectMessage()
        {
            if (LobbyNoConnectionsController.IsShow ||
                this._isWorksOnServer ||
                this._isAlreadyShowWaitingDialog)
            {
                return;
            }

            SyrinoLogger.Log("ShowConnectMessage");

            this.StopCoroutinesAndTasks();
            this.ClearLobbyCallbacks();

            if (!MultiplayerController.Instance.IsConnected && InstanceBase<AuthManager>.IsInitialized && !InstanceBase<AuthManager>.Instance.IsLogoutState)
            {
                LobbyNoConnectionsController.Show();
                SyrinoLogger.LogWarning($"Create ConnectMessage. Frame: {Time.frameCount}");
            }
        }

        private void SetLobbyCallbacks()
        {
            // GetRooms and LobbyRoomChanged both feed RoomChanged, so a full list and a single
            // change reach listeners the same way.
            MultiplayerModel.Instance.AddCallback("UpdateChipsAmount", this.OnChipsAmountUpdated);
            MultiplayerModel.Instance.AddCallback("GetRooms", this.OnLobbyRoomChanged, true);
            MultiplayerModel.Instance.AddCallback("LobbyRoomChanged", this.OnLobbyRoomChanged, true);
            MultiplayerModel.Instance.AddCallback("AdError", this.OnAdErrorOccurred);
        }

        private void ClearLobbyCallbacks()
        {
            // The chips and ad error callbacks are removed by handler, while the room ones, and
            // AttachToRoomFailed, are removed with a null handler.
            MultiplayerModel.Instance.RemoveCallback("UpdateChipsAmount", this.OnChipsAmountUpdated);
            MultiplayerModel.Instance.RemoveCallback("GetRooms", null);
            MultiplayerModel.Instance.RemoveCallback("LobbyRoomChanged", null);
            MultiplayerModel.Instance.RemoveCallback("AttachToRoomFailed", null);
            MultiplayerModel.Instance.RemoveCallback("AdError", this.OnAdErrorOccurred);
        }

        /// <summary>
        /// Hides the no-connection panel only when an auth error arrives while the relogin activity
        /// is the current view.
        /// </summary>
        private void OnAuthErrorOccured(EventArgs obj)
        {
            if (NavigationController.IsInitialized && NavigationController.Instance.CurrentView != null && NavigationController.Instance.CurrentView is LobbyUI.Relogin.ReloginActivity)
            {
                LobbyNoConnectionsController.Hide();
            }
        }

        /// <summary>
        /// Only the first call starts the coroutine; later calls return at once.
        /// </summary>
        private void ShowDailyReward()
        {
            if (this._isDailyBonusActive)
            {
                return;
            }

            this._isDailyBonusActive = true;

            var task = new TaskCoroutine(OpenDailyBonusActivityCoroutine);
            task.Start();
        }

        private IEnumerator OpenDailyBonusActivityCoroutine()
        {
            // Waits while the tutorial chain is unfinished or a tutorial is showing; if the
            // tutorial controller is not initialized the bonus opens at once.
            while (TutorialController.IsInitialized &&
                   (
                        !TutorialController.Instance.IsChainFinished ||
                         TutorialController.Instance.IsShowing
                   )
            )
            {
                yield return null;
            }

            var dailyBonusActivity = UINavigatorData.GetViewByType<DailyBonusActivity>();
            dailyBonusActivity.NeedToShowDailyReward = true;

            NavigationController.Instance.Show(dailyBonusActivity);
        }

        /// <summary>
        /// The one-shot callback is registered before the request, so the reply is handled by
        /// OnFreeAdvChipsActivated.
        /// </summary>
        public void ActivateFreeAdvChips()
        {
            MultiplayerModel.Instance.AddCallback("FreeAdvChipsActivated", this.OnFreeAdvChipsActivated, true);
            MultiplayerController.Instance.ActivateFreeAdvChips();
        }

        /// <summary>
        /// Stores the activation data and restarts the server time timer when a nonzero server time
        /// arrives. It resets the banner timer once no ad views without timeout remain, then
        /// notifies listeners and shows the purchase result dialog.
        /// </summary>
        private void OnFreeAdvChipsActivated(EventArgs args)
        {
            MultiplayerModel.Instance.RemoveCallback("FreeAdvChipsActivated", null);
            var data = (args as ChipsActivatedEventArgs);
            PlayerDataStorage.FreeAdvLastChipsActivationTime = data.LastChipsActivationTime;
            if (data.ServerTime != 0)
            {
                ServerTimeTimer.Instance.Begin(data.ServerTime);
            }
            PlayerDataStorage.AdvViewsWithoutTimeout = data.AdvViewsWithoutTimeout;
            var config = ConfigManager.Instance.ServerConfigs["FreeAdvChips"][0];
            // The timeout defaults to 0 when the first FreeAdvChips config entry has no time
            // value. Example: time 3600 and zero views left resets the banner timer from the last
            // activation time with 3600.
            long timeout = 0;
            if (config["time"] != null)
            {
                timeout = (long)config["time"];
            }
            if (data.AdvViewsWithoutTimeout == 0)
            {
                TimersManager.Instance.ResetTimer(TimerType.Banner, PlayerDataStorage.FreeAdvLastChipsActivationTime, timeout);
            }

            if (FreeAdvChipsInfoObtained != null)
            {
                FreeAdvChipsInfoObtained.Invoke();
            }


            Action<ContentDialog, GameObject> try_action = (contentDialog, go) =>
            {
                var onMainThreadAction = go.GetComponent<PurchaseResultDialog>();

                try
                {
                    var avdChipsValues = ConfigManager.Instance.ServerConfigs["AdvChipsValues"];
                    // The shown amount is the AdvChipsValues entry at the current league index, so
                    // index 2 takes the third entry. Any exception is logged and the dialog still
                    // opens.
                    onMainThreadAction.RepaintAdvertisement(avdChipsValues[PlayerDataStorage.CurrentLeagueIndex].ToLong());
                }
                catch (Exception e)
                {
                    FullLogs.LogError("LobbyManager_OnFreeAdvChipsReceived_error", e.ToString());
                }
            };

            ShowViewHandler.ShowContentDialog<PurchaseResultDialog>("PurchaseResultDialog", "PURCHASE_RESULT_DIALOG_TITLE", try_action, false);

            if (this.UserInfoChanged != null)
            {
                this.UserInfoChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same pattern as free ad chips: a one-shot callback registered before the request.
        /// </summary>
        public void ActivateBankruptChips()
        {
            MultiplayerModel.Instance.AddCallback("BankruptChipsActivated", this.OnBankruptChipsActivated, true);
            MultiplayerController.Instance.ActivateBankruptChips();
        }

        /// <summary>
        /// Removes its own callback, stores the activation count and notifies listeners.
        /// </summary>
        private void OnBankruptChipsActivated(EventArgs args)
        {
            MultiplayerModel.Instance.RemoveCallback("BankruptChipsActivated", null);
            var data = (args as BankruptChipsActivatiedEventArgs);
            PlayerDataStorage.BunkruptChipsActivations = data.Activations;
            if (this.UserInfoChanged != null)
            {
                this.UserInfoChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only in the lobby and once per lobby visit. The flag is set before the view lookup, so
        /// even when the overlay is missing, later calls return early until the lobby branch of
        /// OnSceneSwitched resets it.
        /// </summary>
        private void ShowWaitingSceneSwitchActivity(Action loaded)
        {
            Debug.LogWarning($"LobbyManager::BeginQuickGame() CurrentScene : {SceneSwitcher.Instance.CurrentScene}");
            Debug.LogWarning($"LobbyManager::BeginQuickGame() _isAlreadyShowWaitingDialog : {_isAlreadyShowWaitingDialog}");
            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby || _isAlreadyShowWaitingDialog)
            {
                return;
            }

            _isAlreadyShowWaitingDialog = true;

            var waitingView = OverlayWaitingView.Get("ChangeLevelView");
            if (waitingView != null)
            {
                // The overlay calls loaded, which performs the scene switch requested by ToTable.
                waitingView.Show(ResourcesService.Translate("MESSAGE_OPEN_TABLE_TEXT"), loaded);
            }
            else
            {
                Debug.LogError("LobbyManager::BeginQuickGame() waitingView is null!");
            }
        }

        /// <summary>
        /// Returns when the dialog is already active. Otherwise it moves the dialog body's anchors
        /// and pivot to a height of 0.95 and restores the saved values on close. The name field
        /// shows the current name when canClose is true, else defaultName or an empty string.
        /// </summary>
        public void ShowChangeNameActivity(bool canClose, Action loadedCallback = null, Action<Dictionary<string, object>> closeCallback = null, string defaultName = null)
        {
            if (NavigationController.Instance.IsViewActive("ChangeNameDialog"))
            {
                return;
            }

            ShowViewHandler.ShowContentDialog<ChangeNameView>("ChangeNameDialog", "MESSAGE_CHANGE_NAME_HEADER", (contentDialog, go) =>
                {
                    var view = go.GetComponent<ChangeNameView>();

                    var contentDialogBodyTransform = contentDialog.transform.GetChild(0) as RectTransform;

                    // The original y values are captured before being overwritten, so the close
                    // action can restore them.
                    float[] defaultValues = new float[]
                    {
                        contentDialogBodyTransform.anchorMin.y,
                        contentDialogBodyTransform.anchorMax.y,
                        contentDialogBodyTransform.pivot.y,
                    };

                    contentDialogBodyTransform.anchorMin = new Vector2(
                        contentDialogBodyTransform.anchorMin.x,
                        0.95f
                    );
                    contentDialogBodyTransform.anchorMax = new Vector2(
                        contentDialogBodyTransform.anchorMax.x,
                        0.95f
                    );
                    contentDialogBodyTransform.pivot = new Vector2(
                        contentDialogBodyTransform.pivot.x,
                        0.95f
                    );

                    // The restore action is added only when the dialog has no Closed action yet,
                    // so one set earlier is left untouched.
                    if (contentDialog.Closed == null)
                    {
                        contentDialog.SetClosedAction(closedView =>
                        {
                            var viewTransform = closedView.transform.GetChild(0) as RectTransform;

                            viewTransform.anchorMin = new Vector2(
                                contentDialogBodyTransform.anchorMin.x,
                                defaultValues[0]
                            );
                            viewTransform.anchorMax = new Vector2(
                                contentDialogBodyTransform.anchorMax.x,
                                defaultValues[1]
                            );
                            viewTransform.pivot = new Vector2(
                                contentDialogBodyTransform.pivot.x,
                                defaultValues[2]
                            );
                        });
                    }

                    view.SetName(canClose ? PlayerDataStorage.PlayerName : (defaultName == null ? string.Empty : defaultName));
                    // The view's close closes the dialog first and then passes the entered values
                    // to closeCallback.
                    view.SetCloseCallback((values) =>
                    {
                        contentDialog.OnCloseButtonClicked();

                        closeCallback?.Invoke(values);
                    });
                },
                canClose,
                loadedCallback
            );
        }

        public void OpenHelpPage()
        {
            // Opens the help page in the external browser through Application.OpenURL.
            Application.OpenURL("https://support.example/help");
        }

        /// <summary>
        /// Stores the next activation time and state, then restarts the next-offer timer. Example:
        /// a time of -1 leaves the timer stopped, while any other value relaunches it toward that
        /// time. Listeners are notified in both cases.
        /// </summary>
        private void OnPrizeIncreased(EventArgs args)
        {
            var data = (IncreasePrizeEventArgs)args;

            SyrinoLogger.LogFormat("LobbyManager::OnPrizeIncreased; IsActivated = {0}; NextActivationTime = {1}", data.IsActivated, data.NextActivationTime);

            PlayerDataStorage.NextPrizeIncreaseActivationTime = data.NextActivationTime;
            PlayerDataStorage.IsPrizeIncreased = data.IsActivated;

            TimersManager.Instance.StopTimer(TimerType.IncreasePrizeNextOffer);
            if (PlayerDataStorage.NextPrizeIncreaseActivationTime != -1)
            {
                TimersManager.Instance.LaunchTimer(TimerType.IncreasePrizeNextOffer, PlayerDataStorage.NextPrizeIncreaseActivationTime);
            }

            if (IncreasePrizeTimeUpdated != null)
            {
                IncreasePrizeTimeUpdated.Invoke();
            }
        }

        /// <summary>
        /// A call is ignored while the previous task reports IsCallRun; the coroutine clears the
        /// field when done, so the next completion starts a new task.
        /// </summary>
        public void ShowLadderCompletedDialog(string id, LadderCompleteData data)
        {
            if (this._waitShowLadderCompleted != null && this._waitShowLadderCompleted.IsCallRun)
            {
                return;
            }

            this._waitShowLadderCompleted = new TaskCoroutine(() => ShowLadderCompletedDialogCoroutine(id, data));
            this._waitShowLadderCompleted.Start();
        }

        private ITask _waitShowLadderCompleted;

        private IEnumerator ShowLadderCompletedDialogCoroutine(string id, LadderCompleteData data)
        {
            // Waits until no resumed game is pending, the table selection activity is shown, and
            // no tutorial is showing.
            while (!string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId) ||
                   !this._isTableActivityShowed ||
                   (TutorialController.IsInitialized && TutorialController.Instance.IsShowing)
                )
            {
                yield return null;
            }

            var uiNavigator = NavigationController.Instance;

            var target = nameof(LadderCompletedDialog);
            LadderCompletedDialog ladder = null;
            // An already open dialog receives the new entry through Push instead of opening a
            // second dialog.
            foreach(var view in uiNavigator.GetViews())
            {
                if (view.MapName == target)
                {
                    ladder = (LadderCompletedDialog)view;
                    break;
                }
            }

            if (ladder != null)
            {
                ladder.Push(id, data);
            }
            else
            {
                var activity = UINavigatorData.GetViewByType<LadderCompletedDialog>();

                activity.Push(id, data);

                uiNavigator.Show(activity);
            }
            
            this._waitShowLadderCompleted = null;
        }

        /// <summary>
        /// The activity coroutine is started on this component, so StopAllCoroutines on a table
        /// switch or disconnect cancels a pending display.
        /// </summary>
        private void OnChestAdded(EventArgs args)
        {
            var data = (ChestsAddedEventArgs)args;
            SyrinoLogger.Log("LobbyManager::OnChestAdded " + data.Chests.Length + " chests");

            StartCoroutine(ShowOpenChestActivityAsync());

            if (NewChestsAdded != null)
            {
                NewChestsAdded.Invoke(data.Chests);
            }
        }

        /// <summary>
        /// Waits for the tutorial, then shows the chest activity only once; when that view is
        /// hidden, the profile collections are requested again.
        /// </summary>
        private IEnumerator ShowOpenChestActivityAsync()
        {
            while (TutorialController.Instance.IsShowing)
            {
                yield return null;
            }

            UINavigationHelper.ShowUnique<ChestOpenActivity>(null, (view) =>
            {
                if(view.ViewState == UIView.State.Hidden)
                {
                    MultiplayerController.Instance.GetProfileCollectionsInfo();
                }
                
            }, false, true);
        }

        /// <summary>
        /// Duplicates are ignored while a notice is active. In the lobby it is shown now; otherwise
        /// the text is kept for OnSceneSwitched.
        /// </summary>
        private void OnWorksOnServer(EventArgs args)
        {
            if(_isWorksOnServer == true)
            {
                return;
            }

            var data = args as StringDataEventArgs;
            this._isWorksOnServer = true;
            if(SceneSwitcher.Instance.CurrentScene == SceneSwitcher.Scene.Lobby)
            {
                this.ShowWorksOnServerMessage(data.Data);
            }
            else
            {
                _worksOnServerMessage = data.Data;
            }
        }

        /// <summary>
        /// Lobby callbacks stay cleared while the notice is open; hiding it clears the flag,
        /// registers them again and closes the dialog.
        /// </summary>
        private void ShowWorksOnServerMessage(string message)
        {
            ClearLobbyCallbacks();
            ShowViewHandler.ShowContentDialog<WorksOnServerView>("WorksOnServerDialog", "MESSAGE_WORKS_ON_SERVER_HEADER", (contentDialog, go) =>
            {
                var view = go.GetComponent<WorksOnServerView>();
                view.Init(message);
                view.SetHideMessageAction(() =>
                {
                    _isWorksOnServer = false;
                    SetLobbyCallbacks();
                    NavigationController.Instance.Hide(contentDialog.MapName);
                });
            },
            false);
        }

        /// <summary>
        /// Outside the lobby only the flag is set, and OnSceneSwitched calls this again on the next
        /// lobby entry.
        /// </summary>
        private void OnNeedToRelog(EventArgs args)
        {
            if(SceneSwitcher.Instance.CurrentScene == SceneSwitcher.Scene.Lobby)
            {
                StartCoroutine(Relog());
            }
            else
            {
                _needToRelog = true;
            }
        }

        /// <summary>
        /// Waits for the connection settings of the production server type to update, then changes
        /// server and clears the pending relog flag.
        /// </summary>
        private IEnumerator Relog()
        {
            var serverToConnect = ServerType.Prod;
            yield return ConnectSettingsManager.Instance.UpdateSettings(serverToConnect);
            MultiplayerController.Instance.ChangeServer();
            _needToRelog = false;
        }

        /// <summary>
        /// Loads the VK avatar only when the bind result reports VK as bound and the player has no
        /// avatar yet.
        /// </summary>
        private void OnProviderBinded(EventArgs obj)
        {
            BindProviderEventArgs data = (BindProviderEventArgs)obj;
            if (data.AuthProvidersInfo.ProviderStatuses.ContainsKey(AuthProvider.VK) &&
                data.AuthProvidersInfo.ProviderStatuses[AuthProvider.VK] &&
                PlayerDataStorage.AvatarImage == null)
            {
                this.TrySetAvatarFromVK();
            }
        }

        private void TrySetAvatarFromVK()
        {
            //Пытаемся грузить аватар с ВК, если это необходимо
            if (!SocialManager.IsCompleteItilialize)
                return;
            // Returns unless the VK platform exists and is authenticated.
            var platform = SocialManager.Instance.GetPlatform(typeof(VkSocialPlatform).Name);
            if (!(platform is VkSocialPlatform) || !((VkSocialPlatform)platform).IsAuthenticated)
            {
                return;
            }
            else
            {
                var vkLocalUser = platform.localUser as VkLocalUser;

                if (vkLocalUser != null)
                {

                    // The task runs once the VK photo URL is non-empty and checks the avatar again
                    // at that point, so an avatar set in the meantime is not replaced; the
                    // download also sends the avatar to the server.
                    var task = new Task(() =>
                    {
                        if (PlayerDataStorage.AvatarImage == null)
                        {
                            DownloadAvatar(vkLocalUser.photo200, true);
                        }
                    }, () =>
                    {
                        return !string.IsNullOrEmpty(vkLocalUser.photo200);
                    });

                    task.Start();

                }
            }
        }
    }
}
