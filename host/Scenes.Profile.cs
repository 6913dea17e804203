using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The profile's and the ladder's views the navigator shows by type (jobs 21 and 22), and the singletons they ask.
        /// </summary>
        private static void Profile(SceneBuilder s, SceneBuilder.Root preloader)
        {
            DialogTemplate(preloader);
            s.Add("Services.ServerNotifications.ServerNotificationsManager");
            RewardViews(s.Add("Services.Rewards.RewardManager"));
            var season = UIObject(preloader.Template("_viewsHolder._views", "UI.Views.Lobby.Ladder.LadderCompletedDialog"))
                .Fill("_curtainObj", "_particlesObj", "_subTitleLabel", "_placeLabel", "_leagueTitleLabel", "_leagueNameLabel", "_playableDirector", "_leagueImage", "_content");
            foreach (var animation in new[] { "_leagueUpAnimation", "_leagueDownAnimation", "_noLeagueChangeAnimation" })
                season.Set(animation, ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>());
            s.Add("Assets.Scripts.UI.Views.Lobby.Profile.DefaultAvatarsCache");
            var profile = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Profile.ProfileActivity"))
                .Fill("_copyToClipboardPanel", "_state");
            Scroll(profile, "_scroll");
            Scroll(UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Ladder.LadderActivity")), "_scroll");
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.BadNickNameTiket.BadNicknameTiketView")).Fill("_incorrectNicknameButton", "_incorrectAvatarButton");
            var name = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Profile.ChangeNameView")).Fill("_inputField");
            if (name.Component != null)
            {
                var field = (TMPro.TMP_InputField)Field(name.Component, "_inputField");
                field.textComponent = Control<TMPro.TextMeshProUGUI>(field.gameObject, "Text");
                // What the tutorial's name page points at (ScreenManagerHelper.GetChangeNameButton).
                TutorialChild(name.GameObject, "ContentMask");
            }
        }

        /// <summary>
        /// The content dialog's prefab is a template (UIViewType.Template): each dialog shown takes a new copy, so a dialog
        /// opened over another (the name dialog's warning) gets its own; the views' pool outlives the preloader's scene.
        /// </summary>
        private static void DialogTemplate(SceneBuilder.Root preloader)
        {
            // The views' pool keeps the copies handed out in every scene (a dialog's content goes back to it), so it lives
            // across scene loads, as the copies do.
            if (preloader.Component != null && preloader.Component.GetType().GetField("_viewsPool", Members).GetValue(preloader.Component) is Transform pool)
            {
                pool.SetParent(null, false);
                Object.DontDestroyOnLoad(pool.gameObject);
            }
            var holder = preloader.Component == null ? null : preloader.Component.GetType().GetField("_viewsHolder", Members).GetValue(preloader.Component);
            var views = holder?.GetType().GetField("_views", Members).GetValue(holder) as System.Collections.IEnumerable;
            var field = typeof(UINavigator.Core.UIViewComponents.UIView).GetField("_uiViewType", Members);
            foreach (var view in views ?? new object[0])
                if (view is Assets.Scripts.UI.Dialogs.ContentDialog)
                    field.SetValue(view, UINavigator.Core.UIViewComponents.UIViewType.Template);
        }

        /// <summary>
        /// The scene's LocalResourcesManager (made before ResourcesSystem, which makes one only when none exists) with the
        /// local categories of the scroll views' holder prefabs, which no asset here holds: blank prefabs of the holder
        /// classes the adapters name, their references filled.
        /// </summary>
        private static void LocalResources(SceneBuilder s)
        {
            var categories = new[]
            {
                Category("profile_holders",
                    Holder("UserHolder", "UI.Views.Lobby.Profile.Holders.ProfileUserHolder", ProfileUser),
                    Holder("ProfileAccountsViewHolder", "Assets.Scripts.LobbyUI.Profile.Holders.ProfileAccountsViewHolder", AccountViews),
                    Holder("OponentUserHolder", "Assets.Scripts.UI.Views.Lobby.Profile.Holders.OponentProfileUserHolder", OpponentUser),
                    Holder("ProfileColletionRow", "UI.ProfileView.Holders.VersionFieldViewHolder", null),
                    Holder("Space", "UI.Views.Lobby.Ladder.Holders.SpaceHolder", null)),
                Category("standart_holders", Holder("TitleWithTips", "UI.Views.Holders.TitleWithTipsHolder", null)),
                Category("ladder_raiting_holders",
                    Holder("GroupHolder", "UI.Views.Lobby.Ladder.Holders.GroupHolder", h => Placeholders.Fill(h, "_topValue", "_rewardContent", "_canvasGroupRewards", "_layoutElementRewards", "_messageReward")),
                    Holder("Space", "UI.Views.Lobby.Ladder.Holders.SpaceHolder", null),
                    Holder("UserItem", "UI.Views.Lobby.Ladder.Holders.UserHolder", h => Placeholders.Fill(h, "_positionBlock", "_points", "_position", "_userName", "_avatar._avatarImage", "_avatar._hatComponent", "_backgrounds")),
                    Holder("ProgressWigget", "Assets.Scripts.UI.Views.Lobby.Ladder.LadderPositionWigget", LadderLeagues)),
                DefaultAvatars(), LeagueIcons(), ChestIcons(), RaitingHolders(),
                ShopHolderCategory(),
                TableScenes.RoleColors(),
                TableInviteHolders(),
                LobbyHolders(),
                FriendHolders(), InviteHolders(), ChatHolders(), MessageHolders(), VkFriendHolders(), CollectionHolderCategory(),
                // The swipe hint the tutorial's swiping page shows over the demonstration table (its helper brings its animator).
                Category("TablePrefabs", Holder("SwipingTutor", "Assets.Scripts.Extensions.AnimatorMonoBehaviourExtensions", null)),
                FilterColors(),
            };
            s.Add("Zentenex.Modules.ResourcesSystem.LocalResourcesManager").Set("_preloadLocalCategories", categories);
        }

        private static Zentenex.Helper.PrefabsManager.CategoryBase Category(string name, params GameObject[] prefabs)
        {
            var category = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.GameObjectCategory>();
            category.name = name;
            foreach (var prefab in prefabs)
                if (prefab != null)
                    category.Dictionary[prefab.name] = prefab;
            return category;
        }

        /// <summary>The six stock avatars (DefaultAvatarsCache reads "profile_avatars" 1 to 6): blank 256x256 pictures.</summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase DefaultAvatars()
        {
            return Sprites("profile_avatars", Enumerable.Range(1, 6).Select(i => (i.ToString(), "avatar_" + i)).ToArray());
        }

        private static GameObject _holders;

        /// <summary>A holder prefab: kept under an inactive object, so its copies come out active and it never wakes itself.</summary>
        private static GameObject Holder(string name, string typeName, Action<Component> fill)
        {
            var type = typeof(Object).Assembly.GetType(typeName);
            if (type == null)
                return null;
            if (!_holders)
            {
                _holders = new GameObject("HolderPrefabs");
                _holders.SetActive(false);
                Object.DontDestroyOnLoad(_holders);
            }
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(_holders.transform, false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(720, 400);
            var holder = go.AddComponent(type);
            fill?.Invoke(holder);
            return go;
        }

        /// <summary>The accounts holder's Google and VK rows, each set to its provider as the prefab sets it.</summary>
        private static void AccountViews(Component holder)
        {
            foreach (var (field, provider) in new[] { ("_googleView", AuthProvider.Google), ("_vkView", AuthProvider.VK) })
            {
                Placeholders.Fill(holder, "_logoutButton", field + "._bindButton", field + "._unbindButton", field + "._bindedObj", field + "._unbindedObj", field + "._loadingObj");
                var view = Field(holder, field);
                view.GetType().GetField("_provider", Members).SetValue(view, provider);
            }
        }

        private const System.Reflection.BindingFlags Members = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        private static Component Field(Component owner, string name)
        {
            return (Component)owner.GetType().GetField(name, Members).GetValue(owner);
        }

        /// <summary>The ladder widget's three league slots (previous, current, next), each with its icon, name and fade.</summary>
        private static void LadderLeagues(Component holder)
        {
            Placeholders.Fill(holder, "_timeToEnd");
            var field = holder.GetType().GetField("_ladderLegues", Members);
            var slots = Array.CreateInstance(field.FieldType.GetElementType(), 3);
            for (int i = 0; i < 3; i++)
            {
                var slot = Activator.CreateInstance(slots.GetType().GetElementType(), true);
                foreach (var name in new[] { "IconLeague", "_nameLeague", "_canvasGroup" })
                {
                    var f = slot.GetType().GetField(name, Members | System.Reflection.BindingFlags.Public);
                    f.SetValue(slot, Placeholders.Make(f.FieldType, name, holder.transform));
                }
                slots.SetValue(slot, i);
            }
            field.SetValue(holder, slots);
        }

        /// <summary>Another player's row: avatar, referral code, name, the two players' comparison and the report panel.</summary>
        private static void OpponentUser(Component holder)
        {
            Placeholders.Fill(holder, "_avatar._avatarImage", "_avatar._hatComponent", "_referalIdField._label", "_userName",
                "_reportPlayer._chatWithPlayer", "_reportPlayer._chatWithPlayerText", "_reportPlayer._chatDisableHint", "_reportPlayer._friendState._states",
                "_reportPlayer._hintBox", "_reportPlayer._hintLabel", "_comparePlayers");
            var compare = Field(holder, "_comparePlayers");
            foreach (var name in new[] { "_avatarViews", "_statisticsViews" })
            {
                var field = compare.GetType().GetField(name, Members);
                var views = Array.CreateInstance(field.FieldType.GetElementType(), 2);
                for (int i = 0; i < 2; i++)
                {
                    var view = (Component)Placeholders.Make(views.GetType().GetElementType(), name + i, compare.transform);
                    if (name == "_avatarViews")
                        Placeholders.Fill(view, "_avatarImage", "_hatComponent", "_playerNameTextComponent", "_playerNameBlockComponent");
                    else
                        Placeholders.Fill(view, "_procentWinGamesLabel", "_gameCount", "_postionInRaiting._icon", "_postionInRaiting._position");
                    views.SetValue(view, i);
                }
                field.SetValue(compare, views);
            }
        }

        private static void ProfileUser(Component holder)
        {
            Placeholders.Fill(holder, "_avatarView", "_changeAvatarButton", "_changeNameButton", "_nicknameText", "_avatarsGrid", "_statisticsView",
                "_statisticsView._procentWinGamesLabel", "_statisticsView._gameCount", "_statisticsView._postionInRaiting._icon", "_statisticsView._postionInRaiting._position",
                "_avatarView._avatarImage", "_avatarView._hatComponent", "_selectAvatarButton",
                "_selectAvatarBox", "_referalIdPanel", "_referalIdPanel._label", "_idPanel", "_idPanel._label", "_versionLabel");
            Placeholders.FillPrefab(holder, "_galleryPrefab");
            Placeholders.Fill(holder, "_profileAvatarView._avatarImage", "_profileAvatarView._hatComponent");
            Field(holder, "_avatarsGrid").gameObject.AddComponent<ToggleGroup>();
            var avatar = Field(holder, "_profileAvatarView");
            avatar.gameObject.AddComponent<Toggle>();
            avatar.transform.SetParent(_holders.transform, false);
        }

        /// <summary>The lobby's objects the profile needs (its collections' manager is added with the chests').</summary>
        private static void ProfileLobby(SceneBuilder s)
        {
            // The scene's event system: input fields take focus through it.
            s.Add("UnityEngine.EventSystems.EventSystem");
        }

        /// <summary>An InfiniteScrollRect (a vertical list) with its content and pool under it, as the view's prefab holds it.</summary>
        private static void Scroll(SceneBuilder.Root view, string field)
        {
            if (view.GameObject == null)
                return;
            var scroll = Control<Zentenex.Modules.InfiniteScroll.InfiniteScrollRect>(view.GameObject, field.TrimStart('_'));
            var content = Control<VerticalLayoutGroup>(scroll.gameObject, "Content");
            var pool = Control<RectTransform>(scroll.gameObject, "Pool");
            view.Set(field, scroll);
            foreach (var pair in new (string, object)[] { ("_layoutGroup", content), ("_content", content.transform), ("_poolContnet", pool), ("_direction", Zentenex.Modules.InfiniteScroll.InfiniteScrollRect.DirectionVariants.Vertical) })
                typeof(Zentenex.Modules.InfiniteScroll.InfiniteScrollRect).GetField(pair.Item1, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(scroll, pair.Item2);
        }
    }
}
