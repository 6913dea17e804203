/*
 * Shows one notification at a time on a Unity object. SetData copies the given NotificationData,
 * fills in the name, online status and avatar, picks a visual state from the Type string and
 * starts the "Show" tween. Hide starts the "Hide" tween, or just deactivates the object when there
 * is no tween, and the animation-completed callbacks clear the shown and playing flags. Button
 * handlers read the stored copy to send friend or room-invite answers and then hide. A
 * scene-switch subscription sends a default decline for a shown room invite when heading to the
 * lobby, and hides on every switch.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.CustomComponents.ComponentStateAdapters;
using Assets.Multiplayer;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.GameTableUI.Views.Notifications;
using Assets.Scripts.GameTableUI.Views.Views.Shared.NotificationRoomInvite;
using Assets.Scripts.GameTableUI.Views.Views.Shared.AnswerInviteToRoom;
using Assets.Scripts.Services;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.Helpers;
using Assets.GameMode;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using System;
using Assets.Scripts.Extensions;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using Assets.Scripts.UI.Views.Lobby.Header;
using GameTableUI.Systems;
using Assets.Scripts.UI.Views.Shared.SocialActivity;

namespace Assets.Scripts.UI.Notifications
{
    /// <summary>
    /// Класс уведомления.
    /// </summary>
    public class Notification : MonoBehaviour
    {
        // Можно ли отвечать при выходе из приглашения в стол, в меню или сворачивание игры (если отвечать не сможешь у тебя в любом случае появится диалог ответа, когда вернешься из меню в игру или разворачиваешь игру)?
        [SerializeField]
        private bool _ableToSendRoomInviteAnswer;

        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField]
        private TextMeshProUGUI _userName;                                  // Никнейм игрока.
        [SerializeField]
        private MultiComponentState _status;                                // Статус его подключения.
        [SerializeField]
        private AvatarView _avatar;                                         // Его аватар.

        [SerializeField]
        private MultiComponentState _typeNotifications;                     // В зависимости от типа уведомлений, отображаются разные тексты и кнопки.

        [SerializeField]
        private NotificationTableInfo _tableInfoInTableState;                  // Отображение информации о столе (для уведомления о присоединении к столу, случай если пользователь за столом - или непосредственно в лобби игры).
        [SerializeField]
        private NotificationTableInfo _tableInfoNotInTableState;               // Отображение информации о столе (для уведомления о присоединении к столу, случай если пользователь вне стола - или в меню).

        [SerializeField]
        private NotificationsStorage _notificationsStorage;

        /// <summary>
        /// Null until the first accepted SetData; every button handler reads PlayerInfo from it and
        /// the room handlers also read RoomInfo, so they depend on SetData having run.
        /// </summary>
        [NonSerialized] private NotificationData _data;


        // Используем в других классах.
        #region Properties.

        public bool IsShown
        {
            get
            {
                return _isShown;
            }
        }

        public bool IsAnimationPlaying
        {
            get
            {
                return _isAnimationPlaying;
            }
        }

        public float LifetimeEnd
        {
            get
            {
                return _lifetimeEnd;
            }
        }

        public NotificationData Data
        {
            get
            {
                return _data;
            }
        }
        #endregion

        /// <summary>
        /// У пользователя появилось новое уведомление.
        /// </summary>
        public bool SetData(NotificationData data)
        {
            // A notification that is still shown, including one still playing its Hide tween,
            // rejects new data; the caller gets false and must try again after
            // OnHidingAnimationCompleted.
            if (_isShown || data == null)
                return false;

            _data = new NotificationData(data);

            // Stops any avatar load still in progress before a new avatar is requested further
            // down.
            _avatar.CancelLoad();

            // The displayed name and the avatar URL both go through the entry returned for this
            // player id, not straight from PlayerInfo.
            var abusedManager = AbusedManager.Instance.GetAbused(data.PlayerInfo.PlayerId);
            _userName.text = abusedManager.GetName(data.PlayerInfo.Name);
            _status.Activate(data.PlayerInfo.IsOnline ? "Online" : "Offline");

            bool defaultAvatarLoad = true;

            // For example, Time.time 100 and ShowTimeSec 4 give LifetimeEnd 104; nothing in this
            // class hides the notification at that time, the value is only exposed.
            _lifetimeEnd = Time.time + data.ShowTimeSec;
            // A Type matching no case activates no state, so the previous visual state stays on
            // screen while the notification still shows.
            switch (data.Type)
            {
                case "EvtMessage":
                    _typeNotifications.Activate(SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Lobby) ? "NewMessage" : "NewMessageTable");
                    break;
                case "AcceptInvite":
                    _typeNotifications.Activate("FriendAdded");
                    break;
                case "EvtAcceptInvite":
                    _typeNotifications.Activate("FriendAdd");
                    break;
                case "SocialFriendAdded":
                    {
                        defaultAvatarLoad = false;

                        // Casts the argument, not the stored copy, because the copy is a plain
                        // NotificationData; data of any other runtime type with this Type throws
                        // InvalidCastException.
                        var socialFriendAddedNotification = (SocialFriendAddedNotificationData) data;
                        var adapter =
                            (LabelComponentState) _typeNotifications.GetAdapter("SocialFriendAdded");
                        adapter.SetArguments(socialFriendAddedNotification.VkName);

                        _avatar.LoadAvatar(socialFriendAddedNotification.VkAvatar);
                        _typeNotifications.Activate(adapter);
                    }
                    break;
                case "EvtDeclineInvite":
                    _typeNotifications.Activate("FriendCancel");
                    break;
                case "EvtInvite":
                    _typeNotifications.Activate("AddOrCancel");
                    break;
                case "RoomInvite":
                    // Without an initialized multiplayer model or room data no state is activated,
                    // yet the notification is still marked shown.
                    if (MultiplayerModel.IsInitialized && data.RoomInfo != null)
                    {
                        // A bet equal to the chips counts as enough: Bet 100 with 100 chips is
                        // true.
                        var chipsEnaught =
                            data.RoomInfo.Bet <= PlayerDataStorage.Chips;
                        // The in-table layout is used during a started game or when chips fall
                        // short; Bet 500 with 200 chips picks it even outside a game.
                        if (MultiplayerModel.Instance.State ==
                            MultiplayerModel.MultiplayerGameState.GameStarted || !chipsEnaught)
                        {
                            _tableInfoInTableState.Repaint(
                                data.RoomInfo.Bet, data.RoomInfo.CardsCount,
                                data.RoomInfo.PlayersExpected,
                                data.RoomInfo.GameKind);
                            _typeNotifications.Activate("RoomInviteInTable");
                        }
                        else
                        {
                            _tableInfoNotInTableState.Repaint(
                                data.RoomInfo.Bet, data.RoomInfo.CardsCount,
                                data.RoomInfo.PlayersExpected,
                                data.RoomInfo.GameKind);
                            _typeNotifications.Activate("RoomInviteNotInTable");
                        }
                    }
                    break;
            }

            if (defaultAvatarLoad)
            {
                string avatarPath;
                // TryGetValue leaves avatarPath null when there is no "128x128" entry, and that
                // null is still passed to GetAvatarURL.
                data.PlayerInfo.Avatars.TryGetValue("128x128", out avatarPath);
                _avatar.LoadAvatar(abusedManager.GetAvatarURL(avatarPath));
            }

            this.BindIfNeed(ref _doTween);
            // With no tween the notification becomes shown at once and _isAnimationPlaying is left
            // as it was.
            if (_doTween != null)
            {
                _doTween.DORestartById("Show");
                _isAnimationPlaying = true;
            }

            _isShown = true;
            return true;
        }

        /// <summary>
        /// With a tween, _isShown stays true until OnHidingAnimationCompleted runs, and the object
        /// is not deactivated here; without one it hides at once.
        /// </summary>
        public void Hide()
        {
            if (_doTween != null)
            {
                _doTween.DORestartById("Hide");
                _isAnimationPlaying = true;
            }
            else
            {
                gameObject.SetActive(false);
                _isShown = false;
            }
        }

        // Пользователь решил зайти в чат.
        public void OnTryReadMessage()
        {
            var viewController = NavigationController.Instance;
            // If the chat view is already current its chat block opens directly; otherwise
            // ShowUnique opens it and the chat is opened in its callback. Both get a new
            // SocialPlayerInfo built from the stored one.
            if (viewController.CurrentView.MapName != nameof(SocialActivity))
            {
                UINavigationHelper.ShowUnique<SocialActivity>(null, view => ((SocialActivity) view).OpenChatBlock(new SocialPlayerInfo(_data.PlayerInfo)), false, false);
            }
            else
            {
                ((SocialActivity)viewController.CurrentView).OpenChatBlock(new SocialPlayerInfo(_data.PlayerInfo));
            }
            Hide();
        }

        /// <summary>
        /// Accepts the friend request by the sender's player id, then hides.
        /// </summary>
        public void OnAcceptInviteToFriend()
        {
            MultiplayerController.Instance.AcceptInvite(_data.PlayerInfo.PlayerId);
            Hide();
        }

        /// <summary>
        /// Declines the friend request by the sender's player id, then hides.
        /// </summary>
        public void OnCancelInviteToFriend()
        {
            MultiplayerController.Instance.DeclineInvite(_data.PlayerInfo.PlayerId);
            Hide();
        }

        /// <summary>
        /// Время отображения уведомлений.
        /// </summary>
        [SerializeField]
        private float _timeShow = 0.5f;
        [SerializeField]
        private float _timeShowInvite = 4.0f;
        [SerializeField]
        private float _timeShowRoomInvite = 8.0f;

        /// <summary>
        /// Set as Time.time plus ShowTimeSec in SetData.
        /// </summary>
        [NonSerialized] private float _lifetimeEnd;                         // Время когда уведомление скроется (если не нажмет на него).

        [NonSerialized] private bool _isShown;
        [NonSerialized] private bool _isAnimationPlaying;

        /// <summary>
        /// Besides a tweenless Hide, this is the only place that clears _isShown, so it must run
        /// when the Hide animation ends or SetData keeps refusing new data.
        /// </summary>
        public void OnHidingAnimationCompleted()
        {
            _isShown = false;
            _isAnimationPlaying = false;
        }

        public void OnShowingAnimationCompleted()
        {
            _isAnimationPlaying = false;
        }

        // Хочешь присоединиться к столу?
        public void OnAcceptInviteToTable()
        {
            // In the lobby the room is joined straight away; from elsewhere the game is left, a
            // copy of the room is stored as InviteRoom and the table UI goes to the lobby. The
            // "ok" answer below is sent in both cases.
            if (SceneSwitcher.Instance.CurrentScene == SceneSwitcher.Scene.Lobby)
            {
                LobbyManager.Instance.OnLobbyTableClicked(_data.RoomInfo);
            }
            else
            {
                GameLogicSelector.Controller.ExitFromGame(false);
                PlayerDataStorage.InviteRoom = new Room(_data.RoomInfo);
                TableUISystem.Instance.GoToLobby();
            }

            MultiplayerController.Instance.SendInviteToRoomAnswer(_data.PlayerInfo.PlayerId, _data.RoomInfo.Id, "ok");
            Hide();
        }

        public void OnDeclineInviteToTable()
        {
            // Sends nothing itself: the answer dialog opens only when the flag is set, and the
            // notification hides either way.
            if (_ableToSendRoomInviteAnswer)
            {
                OpenAnswerOnRoomInviteDialog();
            }
            Hide();
        }

        // Не пришел в ответ на приглашение - все ок.
        public void SendDefaultRoomInviteDecline()
        {
            // Sends the "invite" answer for this room; then, only during a started game and only
            // if the sender is found as a friend, the stored data is added to the notifications
            // storage.
            MultiplayerController.Instance.SendInviteToRoomAnswer(_data.PlayerInfo.PlayerId, _data.RoomInfo.Id, "invite");
            if (MultiplayerModel.IsInitialized && SocialModel.IsInitialized
                                               && MultiplayerModel.Instance.State == MultiplayerModel.MultiplayerGameState.GameStarted)
            {
                var playerInfo = SocialModel.Instance.GetFriendDataById(_data.PlayerInfo.PlayerId);
                if (playerInfo != null)
                {
                    _notificationsStorage.AddElement(_data);
                }
            }
        }

        public void OpenAnswerOnRoomInviteDialog()
        {
            // The callback reads _data when the dialog initializes, not when this method is
            // called, so it checks it again then and closes the dialog if data or player info is
            // missing.
            Action<ContentDialog, GameObject> initializeCallback = (contentDialog, go) =>
            {
                var dialog = go.GetComponent<AnswerInviteToRoomDialog>();
                if (_data == null)
                {
                    FullLogs.LogError("Notification_OpenAnswerOnRoomInviteDialog_error", "_data == null");
                    NavigationController.Instance.Hide(nameof(AnswerInviteToRoomDialog));
                    return;
                }

                if (_data.PlayerInfo == null)
                {
                    FullLogs.LogError("Notification_OpenAnswerOnRoomInviteDialog_error", "_data.PlayerInfo == null");
                    NavigationController.Instance.Hide(nameof(AnswerInviteToRoomDialog));
                    return;
                }

                dialog.Repaint(_data.RoomInfo, _data.PlayerInfo.PlayerId, _data.PlayerInfo.Name);
            };

            // The show call is wrapped in a Task together with a condition that needs an
            // initialized navigation controller with a current view that is not already this
            // dialog.
            new Task(() =>
                {
                    ShowViewHandler.ShowContentDialog<AnswerInviteToRoomDialog>(nameof(AnswerInviteToRoomDialog),
                        "ANSWER_INVITE_TO_TABLE_DIALOG_TITLE", initializeCallback, false);
                },
                () => NavigationController.IsInitialized && NavigationController.Instance.CurrentView != null &&
                      NavigationController.Instance.CurrentView.MapName != nameof(AnswerInviteToRoomDialog),
                false).Start();
        }

        private void Start()
        {
            // Removing the handler before adding it keeps a single subscription if this callback
            // runs more than once.
            SceneSwitcher.Execute(() =>
            {
                SceneSwitcher.Instance.SceneSoonSwitched -= OnSceneSoonSwitched;
                SceneSwitcher.Instance.SceneSoonSwitched += OnSceneSoonSwitched;
            });
        }

        private void OnDestroy()
        {
            // Checked first so that destroying the object after the scene switcher is gone does
            // not touch its Instance.
            if (SceneSwitcher.IsInitialized)
                SceneSwitcher.Instance.SceneSoonSwitched -= OnSceneSoonSwitched;
        }

        private void OnSceneSoonSwitched(SceneSwitcher.Scene obj)
        {
            // The default decline is sent only for a shown room invite when switching to the lobby
            // with the flag set; Hide runs on every switch, shown or not.
            if (IsShown && obj == SceneSwitcher.Scene.Lobby && _data.Type == "RoomInvite" && _ableToSendRoomInviteAnswer)
            {
                SendDefaultRoomInviteDecline();
            }
            Hide();
        }

        /// <summary>
        /// Hidden from the inspector; SetData fills it through BindIfNeed, and while it is null
        /// Hide deactivates the object directly.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private DOTweenAnimation _doTween;
    }
}
