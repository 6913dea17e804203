/*
 * Turns social and room events into pop-up notifications and times their display. Event handlers
 * append NotificationData to a queue, and Update shows the head of that queue one at a time in a
 * single Notification. Items are spaced by the item's show time plus a delay, and each is hidden
 * when its lifetime ends. Room invites answered with later or invite during a game go to
 * NotificationsStorage instead and appear together in NotificationsGroup once the end-game
 * animation completes. Show times come from defaults, optionally replaced by server config, and
 * callbacks registered in Init are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Social;
using Assets.Scripts.Config;
using Assets.Scripts.Extensions;
using Assets.Scripts.GameTableUI.Views.Notifications;
using Assets.Scripts.GameTableUI.Views.Views.Shared.AnswerInviteToRoom;
using Assets.Scripts.Logs;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Assets.Scripts.UI.Views.Shared.SocialActivity.Messages;
using UINavigator.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;
using GameTableUI.Systems;

namespace Assets.Scripts.UI.Notifications
{
    public class NotificationsController : InstanceBase<NotificationsController>
    {
        /// <summary>
        /// Per-player minimum gap in seconds between chat-message notifications; Init copies it
        /// into _chatMessageCooldown, which is the value OnMessageReceived actually uses.
        /// </summary>
        [Header("Default settings")]
        [SerializeField]
        private float _defaultChatMessageCooldown = 10f;
        /// <summary>
        /// Seconds of pause kept between one notification ending and the next one starting.
        /// </summary>
        [SerializeField]
        private float _defaultDelayBetweenShow = 1f;
        /// <summary>
        /// Show time used for any type that has no entry in _showTimesByMessageType.
        /// </summary>
        [SerializeField]
        private float _defaultShowTime = 5f;

        [SerializeField]
        private NotificationsGroup _notificationsGroup;
        [SerializeField]
        private NotificationsStorage _notificationsStorage;
        /// <summary>
        /// Bound in Init rather than assigned in the inspector; _notification comes from the first
        /// child transform.
        /// </summary>
        [SerializeField, HideInInspector]
        private CanvasGroup _canvasGroup;
        [SerializeField, HideInInspector]
        private Notification _notification;

        /// <summary>
        /// Maps a player id to the unscaled time after which that player's next chat message may
        /// raise a notification.
        /// </summary>
        private readonly Dictionary<string, float> _messageCooldowns = new Dictionary<string, float>();
        /// <summary>
        /// Server-supplied show times keyed by the NotificationsType name string, filled by
        /// ParseServerSettings.
        /// </summary>
        private readonly Dictionary<string, float> _showTimesByMessageType = new Dictionary<string, float>();

        /// <summary>
        /// Queue of pending single notifications; handlers append to the end and Update removes
        /// from index 0.
        /// </summary>
        private readonly List<NotificationData> _notificationsList = new List<NotificationData>();
        /// <summary>
        /// Map names of views during which a dequeued notification is not displayed.
        /// </summary>
        private readonly List<string> _blockers = new List<string>() { "ChestOpenActivity", "LadderCompletedDialog",  "NextLeagueDialog"};

        /// <summary>
        /// Scaled time (Time.time) before which Update will not show the next queued notification.
        /// </summary>
        private float _nextTimeToShow;
        private float _chatMessageCooldown;
        private float _delayBetweenShow;

        private void Update()
        {
            // While nothing is shown, a schedule further out than the delay is pulled back to now
            // plus the delay. For example, an item shown at t=10 for 5 s with delay 1 sets the
            // next time to 16. If it is hidden early at t=12, then 16-12-1=3>0, which moves the
            // next time to 13.
            if (!_notification.IsShown && (_nextTimeToShow - Time.time - _delayBetweenShow > 0))
            {
                _nextTimeToShow = Time.time + _delayBetweenShow;
            }

            if (Time.time >= _nextTimeToShow && _notificationsList.Count > 0 &&
                _notification != null && !_notification.IsShown &&
                !_notificationsGroup.IsShown())
            {
                // The head is removed before the blocker check, so an item popped while a blocker
                // view is current is dropped rather than kept for later.
                var data = _notificationsList[0];
                _notificationsList.RemoveAt(0);

                if (NavigationController.IsInitialized &&
                    NavigationController.Instance.CurrentView != null &&
                    !_blockers.Contains(NavigationController.Instance.CurrentView.MapName))
                {
                    _notification.gameObject.SetActive(true);
                    _notification.SetData(data);

                    // Waits for the whole show time plus the delay; with ShowTimeSec 5 and delay
                    // 1, the next item is due 6 seconds later.
                    _nextTimeToShow = Time.time + data.ShowTimeSec + _delayBetweenShow;
                }
            }

            // Hides only once no show or hide animation is playing and the notification's own
            // lifetime end has passed.
            if (_notification.IsShown && !_notification.IsAnimationPlaying &&
                _notification.LifetimeEnd <= Time.time)
            {
                _notification.Hide();
            }

            // The grouped notifications hide together at the LifetimeEnd set by Repaint.
            if (_notificationsGroup.IsShown() && _notificationsGroup.LifetimeEnd <= Time.time)
            {
                _notificationsGroup.Hide();
            }
        }

        /// <summary>
        /// Removes every subscription made in Init; model callbacks are removed only when the model
        /// is still initialized.
        /// </summary>
        private void OnDestroy()
        {
            AnswerInviteToRoomDialog.AnswerSent -= OnRoomInviteAnswerSent;
            TableUISystem.EndGameAnimationCompleted -= OnEndGameAnimationCompleted;

            if (MultiplayerModel.IsInitialized)
            {
                MultiplayerModel.Instance.RemoveCallback(MultiplayerModel.EventTypes.TableSetupFinished, OnGameStarted);
            }

            if (SocialModel.IsInitialized)
            {
                var _socialModel = SocialModel.Instance;
                _socialModel.RemoveCallback(SocialModel.EventTypes.EvtMessage, OnMessageReceived);
                _socialModel.RemoveCallback(SocialModel.EventTypes.AcceptInvite, AcceptInviteCallback);
                _socialModel.RemoveCallback(SocialModel.EventTypes.EvtAcceptInvite, OnInviteAccepted);
                _socialModel.RemoveCallback(SocialModel.EventTypes.EvtDeclineInvite, OnInviteDeclined);
                _socialModel.RemoveCallback(SocialModel.EventTypes.EvtInvite, OnInviteReceived);
                _socialModel.RemoveCallback(SocialModel.EventTypes.RoomInvite, OnReceiveInviteToTable);
                _socialModel.RemoveCallback(SocialModel.EventTypes.RoomInviteExpired, OnRoomInviteExpired);
                _socialModel.RemoveCallback(SocialModel.EventTypes.SocialFriendAdded, OnSocialFriendAdded);
            }
        }

        /// <summary>
        /// Binds the views, applies server settings, seeds the working cooldown and delay from
        /// their defaults, and subscribes to social, dialog, table and multiplayer events.
        /// </summary>
        public override void Init()
        {
            base.Init();

            this.BindIfNeed(ref _canvasGroup);
            transform.GetChild(0).BindIfNeed(ref _notification);

            ConfigManager.Execute(ParseServerSettings);

            _chatMessageCooldown = _defaultChatMessageCooldown;
            _delayBetweenShow = _defaultDelayBetweenShow;

            SocialModel.Execute(delegate(SocialModel socialModel)
            {
                socialModel.AddCallback(SocialModel.EventTypes.EvtMessage, OnMessageReceived);
                socialModel.AddCallback(SocialModel.EventTypes.AcceptInvite, AcceptInviteCallback);
                socialModel.AddCallback(SocialModel.EventTypes.EvtAcceptInvite, OnInviteAccepted);
                socialModel.AddCallback(SocialModel.EventTypes.EvtDeclineInvite, OnInviteDeclined);
                socialModel.AddCallback(SocialModel.EventTypes.EvtInvite, OnInviteReceived);
                socialModel.AddCallback(SocialModel.EventTypes.RoomInvite, OnReceiveInviteToTable);
                socialModel.AddCallback(SocialModel.EventTypes.RoomInviteExpired, OnRoomInviteExpired);
                socialModel.AddCallback(SocialModel.EventTypes.SocialFriendAdded, OnSocialFriendAdded);
            });

            AnswerInviteToRoomDialog.AnswerSent += OnRoomInviteAnswerSent;
            TableUISystem.EndGameAnimationCompleted += OnEndGameAnimationCompleted;

            MultiplayerModel.Execute(() =>
            {
                MultiplayerModel.Instance.AddCallback(MultiplayerModel.EventTypes.TableSetupFinished, OnGameStarted);
            });
        }

        /// <summary>
        /// Drops an expired room invite everywhere it may be: the stored batch, the pending queue
        /// and the notification on screen. Only the first matching queued item is removed.
        /// </summary>
        private void OnRoomInviteExpired(EventArgs obj)
        {
            Debug.Log("NotificationsController::OnRoomInviteExpired");

            var castedEventArgs = (SocialRoomInviteExpiredEventArgs)obj;

            _notificationsStorage.RemoveElement(castedEventArgs.PlayerId, castedEventArgs.RoomId);

            NotificationData foundItem = null;

            foreach (var element in _notificationsList)
            {
                if (ContainsNotificationDataIds(element, castedEventArgs.PlayerId, castedEventArgs.RoomId))
                {
                    foundItem = element;
                    break;
                }
            }

            if (foundItem != null)
            {
                _notificationsList.Remove(foundItem);
            }

            // Resets the schedule so the next queued item follows after the usual delay, instead
            // of waiting out the expired invite's show time.
            if (_notification.IsShown && ContainsNotificationDataIds(_notification.Data, castedEventArgs.PlayerId, castedEventArgs.RoomId))
            {
                _nextTimeToShow = Time.time + _delayBetweenShow;
                _notification.Hide();
            }
        }

        /// <summary>
        /// Only while the multiplayer state is GameStarted, invites answered with later or invite
        /// are saved to storage for the post-game group. Answers about players not found among
        /// friends are skipped.
        /// </summary>
        private void OnRoomInviteAnswerSent(InviteStatusServerValue answer, string playerId, Room roomInfo)
        {
            Debug.Log("NotificationsController::OnRoomInviteAnswerSent");
            if (MultiplayerModel.IsInitialized && SocialModel.IsInitialized && MultiplayerModel.Instance.State == MultiplayerModel.MultiplayerGameState.GameStarted)
            {
                if (answer == InviteStatusServerValue.later || answer == InviteStatusServerValue.invite)
                {
                    var playerData = SocialModel.Instance.GetFriendDataById(playerId);

                    if (playerData != null)
                    {
                        var notificationItem = new NotificationData(NotificationsType.RoomInvite.ToString(), playerData, GetShowTime(NotificationsType.RoomInvite), roomInfo);
                        _notificationsStorage.AddElement(notificationItem);
                    }
                }
            }
        }

        /// <summary>
        /// Shows every stored invite as one group that lasts the RoomInvite show time from now,
        /// then empties storage. With nothing stored, the group stays hidden.
        /// </summary>
        private void OnEndGameAnimationCompleted()
        {
            Debug.Log("NotificationsController::OnEndGameAnimationCompleted");

            var items = _notificationsStorage.GetAll();

            if (items.Count > 0)
            {
                _notificationsGroup.Repaint(items, GetShowTime(NotificationsType.RoomInvite) + Time.time);
                _notificationsGroup.Show();
                _notificationsStorage.Clear();
            }
        }

        /// <summary>
        /// A finished table setup hides the post-game group and any room invite on screen;
        /// notifications of other types stay up.
        /// </summary>
        private void OnGameStarted(EventArgs obj)
        {
            Debug.Log("NotificationsController::OnGameStarted");

            if (_notificationsGroup.IsShown())
            {
                _notificationsGroup.Hide();
            }

            if (_notification.IsShown && _notification.Data.Type == NotificationsType.RoomInvite.ToString())
            {
                _nextTimeToShow = Time.time + _delayBetweenShow;
                _notification.Hide();
            }
        }

        /// <summary>
        /// Queues a chat notification unless that player's chat is already open in the social view,
        /// or the player is still within the cooldown.
        /// </summary>
        private void OnMessageReceived(EventArgs obj)
        {
            Debug.Log("NotificationsController::OnMessageReceived");
            var castedEventArgs = (SocialReceiveMessageEventArgs)obj;

            var navController = NavigationController.Instance;
            if (navController != null && navController.CurrentView != null && navController.CurrentView.MapName == nameof(SocialActivity))
            {
                var chatBlock = navController.CurrentView.GetComponentInChildren<ChatBlock>();

                if (chatBlock != null && chatBlock.CurrentState == HideableView.State.Shown && chatBlock.Interlocutor != null && chatBlock.Interlocutor.PlayerId == castedEventArgs.PlayerId)
                {
                    return;
                }
            }

            // The cooldown uses unscaled time, so Time.timeScale does not affect it. With a 10 s
            // cooldown, a message at 100 sets 110, and messages up to then are skipped. A player
            // not seen before gets allowed time 0.
            float allowedTime = 0f;
            var currentTime = Time.unscaledTime;

            if (_messageCooldowns.ContainsKey(castedEventArgs.PlayerId))
            {
                allowedTime = _messageCooldowns[castedEventArgs.PlayerId];
            }

            if (currentTime > allowedTime)
            {
                _notificationsList.Add(new NotificationData(NotificationsType.EvtMessage.ToString(), castedEventArgs.PlayerInfo, GetShowTime(NotificationsType.EvtMessage)));
                _messageCooldowns[castedEventArgs.PlayerId] = currentTime + _chatMessageCooldown;
            }
        }

        /// <summary>
        /// Queues an AcceptInvite notification only when the sender is found among friends;
        /// otherwise nothing is shown.
        /// </summary>
        private void AcceptInviteCallback(EventArgs eventArgs)
        {
            Debug.Log("NotificationsController::AcceptInviteCallback");
            var castedEventArgs = (SocialCallbackEventArgs)eventArgs;

            if (SocialModel.IsInitialized)
            {
                var playerData = SocialModel.Instance.GetFriendDataById(castedEventArgs.PlayerId);

                if (playerData != null)
                {
                    _notificationsList.Add(new NotificationData(NotificationsType.AcceptInvite.ToString(), playerData, GetShowTime(NotificationsType.AcceptInvite)));
                }
            }
        }

        /// <summary>
        /// This handler and the two below queue a notification straight from the event's
        /// PlayerInfo, without a friend lookup.
        /// </summary>
        private void OnInviteAccepted(EventArgs eventArgs)
        {
            Debug.Log("NotificationsController::OnInviteAccepted");
            var castedEventArgs = (SocialPlayerInfoEventArgs)eventArgs;
            _notificationsList.Add(new NotificationData(NotificationsType.EvtAcceptInvite.ToString(), castedEventArgs.PlayerInfo, GetShowTime(NotificationsType.EvtAcceptInvite)));
        }

        private void OnInviteDeclined(EventArgs eventArgs)
        {
            Debug.Log("NotificationsController::OnInviteDeclined");
            var castedEventArgs = (SocialPlayerInfoEventArgs)eventArgs;
            _notificationsList.Add(new NotificationData(NotificationsType.EvtDeclineInvite.ToString(), castedEventArgs.PlayerInfo, GetShowTime(NotificationsType.EvtDeclineInvite)));
        }

        private void OnInviteReceived(EventArgs eventArgs)
        {
            Debug.Log("NotificationsController::OnInviteReceived");
            var castedEventArgs = (SocialPlayerInfoEventArgs)eventArgs;
            _notificationsList.Add(new NotificationData(NotificationsType.EvtInvite.ToString(), castedEventArgs.PlayerInfo, GetShowTime(NotificationsType.EvtInvite)));
        }

        /// <summary>
        /// Room invites are queued only after SocialModel has completed data validation and the
        /// sender is a known friend. An unknown sender is reported to the remote log instead.
        /// </summary>
        private void OnReceiveInviteToTable(EventArgs eventArgs)
        {
            Debug.Log("NotificationsController::OnReceiveInviteToTable");
            var castedEventArgs = (SocialRoomInviteEventArgs)eventArgs;

            if (SocialModel.IsInitialized && SocialModel.Instance.WasDataValidationCompleted)
            {
                Debug.Log("SocialModel.IsInitialized && SocialModel.Instance.WasDataValidationCompleted");
                var playerData = SocialModel.Instance.GetFriendDataById(castedEventArgs.PlayerId);

                if (playerData != null)
                {
                    _notificationsList.Add(new NotificationData(NotificationsType.RoomInvite.ToString(), playerData, GetShowTime(NotificationsType.RoomInvite), castedEventArgs.Room));
                }
                else
                {
                    RemoteLogger.Execute(delegate(RemoteLogger instance)
                    {
                        instance.LogMessage("invite_to_table_notification_error",
                            "Can't find friend info by sender's id");
                        Debug.LogError("Can't find friend info by sender's id");
                    });
                }
            }
            else
            {
                Debug.Log("!(SocialModel.IsInitialized && SocialModel.Instance.WasDataValidationCompleted)");
            }
        }

        /// <summary>
        /// Queues the friend-added notification with the avatar and name carried by the event, or
        /// logs an error when the friend lookup fails.
        /// </summary>
        private void OnSocialFriendAdded(EventArgs eventArgs)
        {
            Debug.Log("NotificationsController::OnSocialFriendAdded");
            var castedEventArgs = (SocialFriendAddedEventArgs)eventArgs;

            var playerData = SocialModel.Instance.GetFriendDataById(castedEventArgs.PlayerId);

            if (playerData != null)
            {
                _notificationsList.Add(new SocialFriendAddedNotificationData(playerData, castedEventArgs.VkAvatar, castedEventArgs.VkName, GetShowTime(NotificationsType.SocialFriendAdded)));
            }
            else
            {
                Debug.LogError("Can't find friend info by sender's id");
                RemoteLogger.Execute(delegate(RemoteLogger instance)
                {
                    instance.LogMessage("invite_to_table_notification_error",
                        "Can't find friend info by sender's id");
                });
            }
        }

        /// <summary>
        /// Reads show-time overrides from the first element of the NotificationsShowTime server
        /// config; absent keys keep their defaults. Clearing the map first keeps Add from meeting a
        /// key left by an earlier parse. Any exception, such as a value that does not cast to
        /// float, is logged, and entries added before it stay in place.
        /// </summary>
        private void ParseServerSettings()
        {
            try
            {
                if (!ConfigManager.Instance.ServerConfigs.ContainsKey(ConfigManager.ServerKeys.NotificationsShowTime))
                {
                    return;
                }

                _showTimesByMessageType.Clear();

                var settingsObject = ConfigManager.Instance.ServerConfigs[ConfigManager.ServerKeys.NotificationsShowTime][0];

                if (settingsObject["chatMessageCooldown"] != null)
                {
                    _defaultChatMessageCooldown = (float)settingsObject["chatMessageCooldown"];
                }

                if (settingsObject["delayBetweenShow"] != null)
                {
                    _delayBetweenShow = (float)settingsObject["delayBetweenShow"];
                }

                if (settingsObject["inviteToFriendsAccepted"] != null)
                {
                    _showTimesByMessageType.Add(NotificationsType.EvtAcceptInvite.ToString(), (float)settingsObject["inviteToFriendsAccepted"]);
                }

                if (settingsObject["inviteToFriendsDeclined"] != null)
                {
                    _showTimesByMessageType.Add(NotificationsType.EvtDeclineInvite.ToString(), (float)settingsObject["inviteToFriendsDeclined"]);
                }

                if (settingsObject["inviteToFriendsReceived"] != null)
                {
                    _showTimesByMessageType.Add(NotificationsType.EvtInvite.ToString(), (float)settingsObject["inviteToFriendsReceived"]);
                }

                if (settingsObject["inviteToRoomReceived"] != null)
                {
                    _showTimesByMessageType.Add(NotificationsType.RoomInvite.ToString(), (float)settingsObject["inviteToRoomReceived"]);
                }

                if (settingsObject["chatMessage"] != null)
                {
                    _showTimesByMessageType.Add(NotificationsType.EvtMessage.ToString(), (float)settingsObject["chatMessage"]);
                }

                if (settingsObject["acceptInvite"] != null)
                {
                    _showTimesByMessageType.Add(NotificationsType.AcceptInvite.ToString(), (float)settingsObject["acceptInvite"]);
                }

                if (settingsObject["socialFriendAdded"] != null)
                {
                    _showTimesByMessageType.Add(NotificationsType.SocialFriendAdded.ToString(), (float)settingsObject["socialFriendAdded"]);
                }
            }
            catch (Exception e)
            {
                FullLogs.LogError("notification_settings_parse_error", e.ToString());
            }
        }

        /// <summary>
        /// Returns the server value for the type when one was parsed, otherwise _defaultShowTime.
        /// </summary>
        private float GetShowTime(string notificationType)
        {
            if (_showTimesByMessageType.ContainsKey(notificationType))
            {
                return _showTimesByMessageType[notificationType];
            }

            return _defaultShowTime;
        }

        /// <summary>
        /// True only when the data, its PlayerInfo and its RoomInfo are all non-null and both ids
        /// match; used for queued and on-screen items alike.
        /// </summary>
        private bool ContainsNotificationDataIds(NotificationData notificationData, string playerId, string roomId)
        {
            if (notificationData != null && notificationData.PlayerInfo != null && notificationData.PlayerInfo.PlayerId == playerId && notificationData.RoomInfo != null && notificationData.RoomInfo.Id == roomId)
            {
                return true;
            }
            return false;
        }
    }
}
