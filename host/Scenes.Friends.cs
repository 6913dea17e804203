using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const string SocialTab = "Assets.Scripts.UI.Views.Shared.SocialActivity.";

        /// <summary>
        /// The friends tab's holder prefabs ("friend_holders", by the names FriendsScrollAdapter asks): a row of three
        /// friends, the first row (the invite-friends and enter-code buttons, two friends), the block's header and the
        /// no-friends header (both FriendsBlockHeader) and the VK friends' block at the end (its nine VK friend cells, its heights
        /// list, by rows, one entry).
        /// </summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase FriendHolders()
        {
            return Category("friend_holders",
                Holder("FriendsListRow", SocialTab + "FriendsTab.FriendsListRow", holder => FriendItems(holder, 3)),
                Holder("FriendsListRowSpecial", "Assets.Scripts.GameTableUI.Views.Views.Shared.SocialActivityScripts.FriendsTab.FriendsListRowSpecial", holder =>
                {
                    Placeholders.Fill(holder, "_referralButton", "_enterCode");
                    Field(holder, "_enterCode").gameObject.AddComponent<Button>();
                    FriendItems(holder, 2);
                }),
                Holder("FriendsBlockHeader", SocialTab + "FriendsTab.FriendsBlockHeader", holder => Placeholders.Fill(holder, "_blockNameLabel")),
                Holder("NoFriendsHolder", SocialTab + "FriendsTab.FriendsBlockHeader", holder => Placeholders.Fill(holder, "_blockNameLabel")),
                Holder("FriendsListVKHolder", "Assets.Scripts.GameTableUI.Views.Views.Shared.SocialActivityScripts.FriendsTab.FriendsListVKHolder", holder =>
                {
                    Placeholders.Fill(holder, "_button", "_buttonLabel", "_notAuthObj");
                    RowItems(holder, 9, item => Placeholders.Fill(item, "_canvasGroup", "_nameLabel", "_button", "_avatarRawImage", "_defaultAvatar", "_selectedIconObj", "_notSelectedIconObj", "_avatarFoggingObj"));
                    Set(holder, "_heightsByAscending", new List<float> { 200f });
                }));
        }

        /// <summary>The requests tab's holder prefab ("invites_holders"/"InvitePrototype"): the asker, his time, accept and decline.</summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase InviteHolders()
        {
            return Category("invites_holders", Holder("InvitePrototype", SocialTab + "InvitesTab.InvitesListItem", holder =>
            {
                Placeholders.Fill(holder, "_acceptButton", "_declineButton", "_timeLabel", "_inviteAcceptedObj", "_inviteDeclinedObj");
                FriendAvatar(holder, "_avatar");
            }));
        }

        /// <summary>A row's friend cells (FriendsListItem: fade, chat button, avatar), as many as the row's prefab holds.</summary>
        private static void FriendItems(Component row, int count)
        {
            RowItems(row, count, item =>
            {
                Placeholders.Fill(item, "_canvasGroup", "_chatButton");
                FriendAvatar(item, "_avatarInfo");
            });
        }

        /// <summary>A row's cells (its "_items" list, of the list's class), as many as the row's prefab holds, each filled.</summary>
        private static void RowItems(Component row, int count, System.Action<Component> fill)
        {
            var listType = row.GetType().GetField("_items", Members).FieldType;
            var itemType = listType.GetGenericArguments()[0];
            var items = (System.Collections.IList)System.Activator.CreateInstance(listType);
            for (int i = 0; i < count; i++)
            {
                var item = (Component)Placeholders.Make(itemType, itemType.Name + i, row.transform);
                fill(item);
                items.Add(item);
            }
            Set(row, "_items", items);
        }

        /// <summary>A player's card (SocialFriendAvatar at the field): avatar with its icon and hat, name, status, VIP mark.</summary>
        private static void FriendAvatar(Component owner, string field)
        {
            Placeholders.Fill(owner, field + "._avatar._hatComponent", field + "._nameLabel", field + "._status._states", field + "._status._canvasGroups", field + "._vipObj");
            AvatarIcon(Field(owner, field), "_avatar");
        }

        /// <summary>
        /// The social screen's friends and requests tabs (FriendsList, InvitesList: each a HideableView over its scroll) the
        /// tabs' switcher shows, with its two tab buttons; the find-friend and remove-friend dialogs.
        /// </summary>
        private static void FriendsTabs(SceneBuilder.Root preloader, SceneBuilder.Root social)
        {
            if (social.Component == null)
                return;
            social.Share("_tabsController._friendsList", "_friendsList")
                .Fill("_friendsList._canvasGroup", "_friendsList._graphicRaycaster", "_friendsList._scrollHideableView._canvasGroup",
                      "_friendsList._scrollHideableView._graphicRaycaster", "_friendsList._emptyObj", "_friendsList._emptyBkg", "_friendsList._notFountObj",
                      "_tabsController._invitesList._canvasGroup", "_tabsController._invitesList._graphicRaycaster", "_tabsController._invitesList._emptyObj",
                      "_tabsController._invitesList._emptyBkg", "_tabsController._invitesList._toolsPanel", "_tabsController._invitesList._acceptAllButton",
                      "_tabsController._invitesList._declineAllButton", "_tabsController._friendsButton", "_tabsController._notificationsButton");
            var tabs = Field(social.Component, "_tabsController");
            RequestsBadge(tabs);
            foreach (var list in new[] { Field(social.Component, "_friendsList"), Field(tabs, "_invitesList") })
                Scroll(new SceneBuilder.Root(null, list.gameObject, list), "_scroll");
            var find = UIObject(preloader.Template("_viewsHolder._views", SocialTab + "FriendsTab.FindFriendDialog"))
                .Fill("_inputField", "_searchButton", "_insertIdButton", "_resultBlock._canvasGroup", "_resultBlock._graphicRaycaster",
                      "_resultBlock._loadingObj", "_resultBlock._noResultsObj", "_resultBlock._avatarObj");
            if (find.Component != null)
                FriendAvatar(Field(find.Component, "_resultBlock"), "_avatar");
            UIObject(preloader.Template("_viewsHolder._views", SocialTab + "FriendsTab.RemoveFriendDialog")).Fill("_questionLabel", "_yesButton", "_noButton");
        }
    }
}
