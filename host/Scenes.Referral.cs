using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const string VkFriendsList = "Assets.Scripts.GameTableUI.Views.Views.Shared.VKFriendsList.";

        /// <summary>
        /// The referral job's screens (job 14): the VK settings' invite button (a child of its prefab; its prefab's call,
        /// OnInviteButtonClicked, is wired by the job), the lobby's VK friends screen it opens (FriendsActivity over its
        /// scroll, with its no-friends mark; its rows are <see cref="VkFriendHolders"/>), and the content of the referral
        /// notice's reward dialog (ReferralRewardView: its texts and its take button, whose prefab call, OnTakeClicked, the
        /// job wires), and the friends tab's VK screen (FriendsListVKActivity, over its scroll of the same rows, with its
        /// no-friends mark and its close button, whose prefab call, OnCloseButtonClicked, the friends job wires).
        /// </summary>
        private static void ReferralTemplates(SceneBuilder.Root preloader, SceneBuilder.Root vkSettings)
        {
            if (vkSettings.GameObject != null)
                Control<Button>(vkSettings.GameObject, "InviteButton");
            Scroll(UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.FriendList.FriendsActivity")).Fill("_emptyObj"), "_scroll");
            var vkFriends = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Shared.EventSystem.FriendsListVKActivity")).Fill("_emptyObj");
            Scroll(vkFriends, "_scroll");
            if (vkFriends.GameObject != null)
                Control<Button>(vkFriends.GameObject, "CloseButton");
            var reward = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Referal.ReferralRewardView")).Fill("_rewardsTaked", "_message", "_reward");
            if (reward.GameObject != null)
                Control<Button>(reward.GameObject, "TakeButton");
        }

        /// <summary>The VK friends list's row prefab ("friend_vk_holders"/"FriendsListVKRow", by the names FriendsListVKScrollAdapter asks): three friend cells.</summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase VkFriendHolders()
        {
            return Category("friend_vk_holders", Holder("FriendsListVKRow", VkFriendsList + "FriendsListVKRow", row => RowItems(row, 3,
                item => Placeholders.Fill(item, "_canvasGroup", "_button", "_selectedIconObj", "_notSelectedIconObj", "_avatarFoggingObj", "_avatar", "_defaultAvatar", "_nameLabel"))));
        }
    }
}
