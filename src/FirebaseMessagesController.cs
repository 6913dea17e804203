/*
 * Handles Firebase Cloud Messaging for the app. It keeps the latest registration token and sends
 * it to the multiplayer server once the player is connected and authorized. Each notification the
 * user opened is processed after a 2-second delay and routed by its "type" data field. Most types
 * open the lobby's social screen, a chat, or an offer dialog through deferred tasks gated on the
 * lobby UI being active. A room invite received at a table whose room is still filling switches to
 * the lobby, stores the room and inviter, and sets a static flag. OnSceneSwitched then opens that
 * table once SelectTableActivity is the current view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;
using Assets.Scripts.Helpers;
using Assets.Scripts.Logs;
using Assets.Scripts.Offers;
using Assets.Scripts.Offers.UI;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Lobby;
using Assets.Scripts.UI.UIScenes;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Assets.Scripts.UI.Views.UIPool;
using Firebase;
using Firebase.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

public class FirebaseMessagesController : MonoBehaviour {
    /// <summary>
    /// Name looked up by IsLobbySceneOpened to find the shared lobby UI scene.
    /// </summary>
    private const string LobbyUISceneName = "SharedLobbyUI";

    /// <summary>
    /// Set when a room invite forces the switch from table to lobby. It is cleared by the deferred
    /// open in OnSceneSwitched or by the server's PlayerAddedToGame callback, whichever comes
    /// first.
    /// </summary>
    public static bool IsTransitionToTableInProgress { get; private set; }

    /// <summary>
    /// Newest token from TokenReceived; CanUpdateToken refuses to send while it is null or empty.
    /// </summary>
    private string _lastToken;
    private Extensions.Tasks.Task _updateTokenTask;

    /// <summary>
    /// One cached 2-second wait, reused by every ProcessMessageAsync run.
    /// </summary>
    private readonly WaitForSeconds _delay = new WaitForSeconds(2);

    /// <summary>
    /// The room and inviter remembered across the table-to-lobby switch; OnSceneSwitched opens the
    /// table only when both are set.
    /// </summary>
    private Room _roomToOpenOnSceneSwitch;
    private string _playerIdWhoInviteToTable;
    /// <summary>
    /// At most one pending message coroutine; a newer opened notification replaces it.
    /// </summary>
    private Coroutine _processMessageCoroutine;

    void Start() {
        // Keeps this object and its subscriptions alive across scene loads, which the room invite
        // path relies on because it switches scenes and then waits for SceneSwitched.
        DontDestroyOnLoad(this);

        // Pairs UpdateToken with CanUpdateToken as its condition; OnTokenReceived starts it.
        _updateTokenTask =
            new Extensions.Tasks.Task(UpdateToken, CanUpdateToken);

        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;

        try {
            // Only the dependency status is logged; the messaging handlers above are attached
            // whatever the result is.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
                var dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available) {
                    Debug.Log("CheckAndFixDependenciesAsync completed");
                }
                else {
                    Debug.LogError(
                        "Could not resolve all Firebase dependencies: " +
                        dependencyStatus);
                }
            });
        }
        catch (AggregateException exception) {
            // Each inner exception is logged separately to RemoteLogger.
            foreach (var exceptionInnerException in exception.InnerExceptions) {
                InstanceBase<RemoteLogger>.Instance.LogException(
                    exceptionInnerException, string.Empty);
            }
        }

        // Switch scene event should raise once
        InstanceBase<SceneSwitcher>.Execute(() => {
            // Removing a delegate that is not attached is a no-op for C# events, so removing
            // before adding leaves exactly one subscription even if this runs again.
            InstanceBase<SceneSwitcher>.Instance.SceneSwitched -=
                OnSceneSwitched;
            InstanceBase<SceneSwitcher>.Instance.SceneSwitched +=
                OnSceneSwitched;
        });

        // Same remove-then-add pattern, keeping a single PlayerAddedToGame callback.
        InstanceBase<MultiplayerModel>.Instance.RemoveCallback(
            "PlayerAddedToGame", OnServerAddedClientToGame);
        InstanceBase<MultiplayerModel>.Instance.AddCallback(
            "PlayerAddedToGame", OnServerAddedClientToGame,
            false);
    }

    void OnDestroy() {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;

        // The singletons are touched only when they report themselves initialized, so teardown
        // does not reach Instance otherwise.
        if (InstanceBase<SceneSwitcher>.IsInitialized) {
            InstanceBase<SceneSwitcher>.Instance.SceneSwitched -= OnSceneSwitched;
        }

        if (_processMessageCoroutine != null) {
            StopCoroutine(_processMessageCoroutine);
        }

        if (InstanceBase<MultiplayerModel>.IsInitialized) {
            InstanceBase<MultiplayerModel>.Instance.RemoveCallback(
                "PlayerAddedToGame", OnServerAddedClientToGame);
        }
    }

    /// <summary>
    /// The server confirming the player joined a game ends the pending transition, even if
    /// OnSceneSwitched's deferred open has not run.
    /// </summary>
    private void OnServerAddedClientToGame(EventArgs obj) {
        if (IsTransitionToTableInProgress) {
            IsTransitionToTableInProgress = false;
        }
    }

    private void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        this._lastToken = token.Token;
        Debug.Log("Firebase:: Received Registration Token: " + _lastToken);
        
        // A token arriving while the task is running does not start a second one. UpdateToken
        // reads the field rather than a captured copy, so it sends the newest token.
        if (!_updateTokenTask.IsRunning) {
            _updateTokenTask.Start();
        }
    }

    private void UpdateToken() {
        Debug.Log("Firebase:: Begin send token: " + _lastToken);
        InstanceBase<MultiplayerController>.Instance.UpdateFCMToken(_lastToken);
    }

    private bool CanUpdateToken() {
        // All five must hold: both singletons fully initialized, the player authorized, the server
        // connected, and a non-empty token.
        return
            InstanceBase<MultiplayerController>.IsCompleteItilialize 
            && InstanceBase<AuthManager>.IsCompleteItilialize
            && InstanceBase<AuthManager>.Instance.IsAuthorized
            && InstanceBase<MultiplayerController>.Instance.IsConnected 
            && !string.IsNullOrEmpty(_lastToken);
    }

    private void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
        Debug.Log("Firebase:: Received a new message from: " + e.Message.RawData);
        Debug.Log("Message Data: ");
        foreach (KeyValuePair<string, string> kvp in e.Message.Data) {
            Debug.Log($"{kvp.Key}: {kvp.Value}");
        }

        Debug.Log($"Is Notification Opened: {e.Message.NotificationOpened}");

        // Only messages whose NotificationOpened flag is set are processed; all others are only
        // logged.
        if (e.Message.NotificationOpened) {
            // If two opened notifications arrive within the 2-second delay, only the later one is
            // processed.
            if (_processMessageCoroutine != null) {
                StopCoroutine(_processMessageCoroutine);
            }

            _processMessageCoroutine =
                StartCoroutine(ProcessMessageAsync(e.Message));
        }
    }

    private void OnSceneSwitched(SceneSwitcher.Scene obj) {
        // Acts only on the transition started by ProcessRoomInviteNotification. The open is
        // deferred until SelectTableActivity is the current view.
        if (IsTransitionToTableInProgress) {
            new Extensions.Tasks.Task(
                    () => {
                    if (_roomToOpenOnSceneSwitch != null &&
                        _playerIdWhoInviteToTable != null) {
                        OpenTable(_playerIdWhoInviteToTable,
                                _roomToOpenOnSceneSwitch);
                        // The flag stays set if either stored field is null.
                        IsTransitionToTableInProgress = false;
                    }
                },
                    () => NavigationController.Instance.CurrentView is
                        SelectTableActivity)
                .StartDeferred();
        }
    }

    private IEnumerator ProcessMessageAsync(FirebaseMessage firebaseMessage) {
        yield return _delay;
        ProcessMessage(firebaseMessage);
    }

    private void ProcessMessage(FirebaseMessage firebaseMessage) {
        // A message without "type" is reported with all its data flattened into one JSON object
        // and otherwise ignored. For example, data {playerId: "p1"} yields {"description":"No type
        // field","playerId":"p1"}.
        if (!firebaseMessage.Data.ContainsKey("type")) {
            JObject report = new JObject {
                {"description", "No type field"}
            };
            foreach (KeyValuePair<string, string> kvp in firebaseMessage.Data) {
                report.Add(new JProperty(kvp.Key, kvp.Value));
            }

            InstanceBase<RemoteLogger>.Instance.LogMessage(
                "firebase_message_error",
                report.ToString(Formatting.None));
            return;
        }

        string messageType = firebaseMessage.Data["type"];
        switch (messageType) {
            case "chatMessage":
                ProcessNewChatMessageNotification(firebaseMessage);
                break;
            case "invite":
                ProcessNewInviteNotification();
                break;
            case "offer":
                ProcessOfferNotification();
                break;
            case "roomInvite":
                ProcessRoomInviteNotification(firebaseMessage);
                break;
            case "inviteAccepted":
                ProcessInviteAcceptedNotification();
                break;
            // A known type that needs no action, so it does not fall through to the error log.
            case "roomInviteExpired":
                break;
            default:
                FullLogs.LogError("Firebase message type parse error",
                    $"Parse methods for type {messageType} undefined.");
                break;
        }
    }

    private void ProcessInviteAcceptedNotification() {
        // The deferred work is gated on ProcessNotificationSharedCondition. Inside it, the social
        // model must exist and the scene must be the lobby, and a missing SceneSwitcher passes
        // that scene check. The Friends tab is switched only after social data validation
        // completes.
        new Extensions.Tasks.Task(() => {
            if (!InstanceBase<SocialModel>.IsInitialized) {
                return;
            }

            if (InstanceBase<SceneSwitcher>.IsInitialized &&
                InstanceBase<SceneSwitcher>.Instance.CurrentScene !=
                SceneSwitcher.Scene.Lobby) {
                return;
            }

            // The cast holds because OpenSocialActivity passes only a SocialActivity view.
            void OnShow(UIView view) {
                new Extensions.Tasks.Task(
                        () => {
                        ((SocialActivity) view).SwitchTab(
                            SocialTabs.Type.Friends);
                    },
                        () => InstanceBase<SocialModel>.IsInitialized &&
                            InstanceBase<SocialModel>.Instance
                                .WasDataValidationCompleted)
                    .StartDeferred();
            }

            OpenSocialActivity(OnShow);
        }, ProcessNotificationSharedCondition).StartDeferred();
    }
	
    private void ProcessOfferNotification() {
        // Needs a current offer and is further gated on IAPHelper and AuthManager being
        // initialized. The dialog is shown only if not already open.
        new Extensions.Tasks.Task(() => {
            if (OffersController.CurrentOffer == null) {
                return;
            }

            if (InstanceBase<SceneSwitcher>.IsInitialized &&
                InstanceBase<SceneSwitcher>.Instance.CurrentScene !=
                SceneSwitcher.Scene.Lobby) {
                return;
            }

            if (!OfferSaleDialog.IsOpened()) {
                OfferSaleDialog offerSaleDialog =
                    UINavigatorData.GetViewByType<OfferSaleDialog>();
                NavigationController.Instance.Show(
                    offerSaleDialog,
                    (view) => {
                        // Records that this offer was shown from a push, before the dialog
                        // repaints with it.
                        OffersController.OfferShownByPushNotification =
                            OffersController.CurrentOffer;
                        ((OfferSaleDialog) view).Repaint(
                            OffersController.CurrentOffer);
                    });
            }
        },
            () => ProcessNotificationSharedCondition() &&
                  InstanceBase<IAPHelper>.IsCompleteItilialize &&
                  InstanceBase<AuthManager>.IsCompleteItilialize).StartDeferred();
    }

    private void ProcessNewInviteNotification() {
        // Same flow as the invite-accepted handler, but it selects the Notifications tab.
        new Extensions.Tasks.Task(() => {
            if (!InstanceBase<SocialModel>.IsInitialized) {
                return;
            }

            if (InstanceBase<SceneSwitcher>.IsInitialized &&
                InstanceBase<SceneSwitcher>.Instance.CurrentScene !=
                SceneSwitcher.Scene.Lobby) {
                return;
            }

            void OnShow(UIView view) {
                new Extensions.Tasks.Task(
                         () => {
                        ((SocialActivity) view).SwitchTab(
                            SocialTabs.Type.Notifications);
                    },
                         () => InstanceBase<SocialModel>.IsInitialized &&
                             InstanceBase<SocialModel>.Instance
                                 .WasDataValidationCompleted)
                    .StartDeferred();
            }

            OpenSocialActivity(OnShow);
        }, ProcessNotificationSharedCondition).StartDeferred();
    }

    private void ProcessNewChatMessageNotification(
        FirebaseMessage firebaseMessage) {
        new Extensions.Tasks.Task(() => {
            if (!InstanceBase<SocialModel>.IsInitialized) {
                return;
            }

            // A chat notification without "playerId" is logged and opens nothing.
            if (!firebaseMessage.Data.ContainsKey("playerId")) {
                FullLogs.LogError("ProcessNewChatMessageNotification error",
                    "Payload parse error");
                return;
            }

            if (InstanceBase<SceneSwitcher>.IsInitialized &&
                InstanceBase<SceneSwitcher>.Instance.CurrentScene !=
                SceneSwitcher.Scene.Lobby) {
                return;
            }

            string playerId = firebaseMessage.Data["playerId"];
            // The friend is looked up once, when the outer task runs, and captured by OnShow. A
            // sender who is not in the friend list is logged and nothing opens.
            SocialPlayerInfo friendInfo =
                InstanceBase<SocialModel>.Instance.GetFriendDataById(playerId);
            if (friendInfo == null) {
                FullLogs.LogError("ProcessNewChatMessageNotification error",
                    "Can't find friend info by player id");
                return;
            }

            void OnShow(UIView view) {
                new Extensions.Tasks.Task(
                        () => {
                        var socialActivity = (SocialActivity) view;
                        socialActivity.OpenChatBlock(friendInfo);
                    },
                        () => InstanceBase<SocialModel>.IsInitialized &&
                            InstanceBase<SocialModel>.Instance
                                .WasDataValidationCompleted)
                    .StartDeferred();
            }

            OpenSocialActivity(OnShow);
        }, ProcessNotificationSharedCondition).StartDeferred();
    }

    private void ProcessRoomInviteNotification(FirebaseMessage firebaseMessage) {
        if (!firebaseMessage.Data.ContainsKey("payload")) {
            FullLogs.LogError("ProcessRoomInviteNotification error",
                "Payload parse error");
            return;
        }

        string payload = firebaseMessage.Data["payload"];
        // The payload is a JSON server response; anything other than a RoomInvite message is
        // dropped.
        Response response = JsonParser.ParseResponse(JObject.Parse(payload));
        if (response.MessageType != "RoomInvite") {
            return;
        }

        SocialRoomInviteEventArgs args = new SocialRoomInviteEventArgs(response);

        // At a table, the invite is acted on only while the room is still filling; in any other
        // table state nothing happens. Outside the table scene, the table is opened directly once
        // the shared lobby condition holds.
        if (InstanceBase<SceneSwitcher>.IsInitialized &&
            InstanceBase<SceneSwitcher>.Instance.CurrentScene ==
            SceneSwitcher.Scene.Table) {
            if (InstanceBase<MultiplayerModel>.IsInitialized &&
                InstanceBase<MultiplayerModel>.Instance.State ==
                MultiplayerModel.MultiplayerGameState.FillingRoom) {
                InstanceBase<SceneSwitcher>.Instance.Switch(
                    SceneSwitcher.Scene.Lobby);
                // These fields are what OnSceneSwitched reads after the switch to the lobby.
                IsTransitionToTableInProgress = true;

                _roomToOpenOnSceneSwitch = args.Room;
                _playerIdWhoInviteToTable = args.PlayerId;
            }
        }
        else {
            new Extensions.Tasks.Task(() => { OpenTable(args.PlayerId,
                                                  args.Room); },
                                                ProcessNotificationSharedCondition)
                     .StartDeferred();
        }
    }

    private void OpenSocialActivity(Action<UIView> onShow) {
        // Reuses the SocialActivity already on screen, matched by MapName; otherwise it shows one
        // through ShowUnique and passes the shown view to onShow.
        if (NavigationController.Instance.CurrentView == null ||
            NavigationController.Instance.CurrentView.MapName !=
            nameof(SocialActivity)) {
            UINavigationHelper.ShowUnique<SocialActivity>((view) => {
                onShow?.Invoke(view);
            });
        }
        else {
            onShow?.Invoke((SocialActivity) NavigationController.Instance
                .CurrentView);
        }
    }

    private void OpenTable(string playerId, Room room) {
        // Returns silently if either singleton is missing. Otherwise it joins the room through the
        // lobby, then answers the inviter with an ok status for that room id.
        if (!InstanceBase<LobbyManager>.IsInitialized ||
            !InstanceBase<MultiplayerController>.IsInitialized) {
            return;
        }

        InstanceBase<LobbyManager>.Instance
            .OnLobbyTableClicked(room);
        InstanceBase<MultiplayerController>.Instance
            .SendInviteToRoomAnswer(playerId, room.Id,
                InviteStatusServerValue.ok.ToString());
    }

    private bool IsLobbySceneOpened() {
        // A null at any step, from the scene or its instance, yields false before IsActive is
        // read.
        return SharedUISceneHelper.Get(LobbyUISceneName) != null &&
               SharedUISceneHelper.Get(LobbyUISceneName).Instance !=
               null &&
               SharedUISceneHelper.Get(LobbyUISceneName).Instance.IsActive;
    }

    private bool ProcessNotificationSharedCondition() {
        // Shared gate for notification handling: the lobby UI scene is active, the lobby UI system
        // was activated, and AuthManager is initialized.
        return IsLobbySceneOpened() &&
               LobbyUISystem.WasActivated &&
               InstanceBase<AuthManager>.IsCompleteItilialize;
    }
}
