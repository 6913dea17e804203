using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The boot scene's social objects, kept from the start: the notifications shown over every screen (NotificationsController,
        /// its Notification the first child), the abuse records a notification reads its name through, the push messages'
        /// controller (FirebaseMessagesController: the device token, tapped pushes) and the local notifications' manager.
        /// </summary>
        private static void SocialServices(SceneBuilder s)
        {
            s.Add("Assets.Scripts.UI.Views.BadNicknameTiket.AbusedManager");
            var controller = s.Add("Assets.Scripts.UI.Notifications.NotificationsController");
            // The notice answers a table invite (the answer dialog) when the player turns it down.
            var notice = controller.Child("Assets.Scripts.UI.Notifications.Notification").Set("_ableToSendRoomInviteAnswer", true)
                .Fill("_canvasGroup", "_userName", "_status", "_avatar", "_typeNotifications", "_notificationsStorage",
                      "_tableInfoInTableState._betLabel", "_tableInfoInTableState._cardsCountLabel", "_tableInfoInTableState._playersCountLabel", "_tableInfoInTableState._gameKindIcon",
                      "_tableInfoNotInTableState._betLabel", "_tableInfoNotInTableState._cardsCountLabel", "_tableInfoNotInTableState._playersCountLabel", "_tableInfoNotInTableState._gameKindIcon",
                      "_status._states", "_status._canvasGroups", "_typeNotifications._states", "_typeNotifications._canvasGroups");
            AvatarIcon(notice.Component, "_avatar");
            controller.Fill("_notificationsGroup._DOTween", "_notificationsStorage");
            s.Add("FirebaseMessagesController");
            s.Add("Services.LocalNotifications.LocalNotificationsManager");
        }

        /// <summary>An avatar (AvatarView, at the field's path) shows its picture on a child image named "AvatarIcon", which it finds in Awake.</summary>
        internal static void AvatarIcon(Component view, string fieldPath)
        {
            if (view == null)
                return;
            object avatar = view;
            foreach (var name in fieldPath.Split('.'))
                avatar = avatar.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(avatar);
            Control<Image>(((Component)avatar).gameObject, "AvatarIcon");
        }

        /// <summary>The social dialogs' templates, asked for by type (the content of a ContentDialog).</summary>
        private static void SocialTemplates(SceneBuilder.Root preloader)
        {
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.GameTableUI.Views.Views.Shared.AnswerInviteToRoom.AnswerInviteToRoomDialog"))
                .Fill("_chipsInfoLabel", "_lockerLabel", "_lockerObj", "_playerNameLabel", "_chipsLabel", "_betLabel", "_cardsCountLabel", "_playerCountLabel",
                      "_throwingGameKindImage", "_transferGameKindImage", "_shopPackChipsCountLabel", "_shopPackPriceLabel", "_requiredChipsObj", "_shopPackObj",
                      "_loadingObj", "_firstTwoAnswersContainer", "_okObj", "_enoughChipsIcon", "_notEnoughChipsIcon",
                      "_okButton", "_noButton", "_highBetButton", "_inviteByMyselfButton", "_laterButton", "_buyAndPlayButton");
            var referral = "Assets.Scripts.UI.Views.Lobby.Referal.";
            UIObject(preloader.Template("_viewsHolder._views", referral + "ReferralView"))
                .Fill("_slaveRewardValue", "_masterRewardValue", "_togglesContent", "_sendBtn", "_rewardsTaked", "_code", "_toggleElements",
                      "_inputCodeMessage", "_inputCodeBlock", "_enterCodeFromMessageButton", "_particleSystem");
            UIObject(preloader.Template("_viewsHolder._views", referral + "EnterCodeFromMessageDialog"))
                .Fill("_sendCodeButton", "_inputField", "_errorLabel", "_slaveRewardLabel", "_addFriendToggleYes", "_addFriendToggleNo");
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab.InviteFriendsDialog"))
                .Fill("_findFriendButton", "_shareButton", "_masterRewardValue");
            var vk = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.VKSettings.VkSettingsActivity"))
                .Fill("_avatarView", "_userInfoContainer", "_nameText", "_gameGroupText", "_developerGroupText", "_loginStatusText");
            AvatarIcon(vk.Component, "_avatarView");
            ReferralTemplates(preloader, vk);
            // The social screen: its tabs (the friends and requests tabs: Scenes.Friends.cs; the chats tab and the open chat: Scenes.Chat.cs).
            var social = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Shared.SocialActivity.SocialActivity"))
                .Fill("_friendsList", "_chatsList", "_tabsController", "_validationWaitingObj", "_friendsList._filter", "_friendsList._addFriendButton",
                      "_friendsList._searchInputField", "_friendsList._findFriendButton", "_friendsList._friendEnterCode",
                      "_friendsList._filter._toggleNew", "_friendsList._filter._togglePopular", "_friendsList._filter._toggleOnline");
            FriendsTabs(preloader, social);
            ChatTemplates(social);
        }
    }
}
