using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>The table's online systems: the reconnect's check (AuthCheckSystem: the game or room asked for again once signed in).</summary>
        private static void OnlineTable(SceneBuilder s)
        {
            s.Add("Assets.Scripts.GameTableUI.Systems.AuthCheckSystem");
        }

        /// <summary>The online table's dialog templates, asked for by type: the surrender's confirmation (ExitView, a ContentDialog's content).</summary>
        private static void OnlineTemplates(SceneBuilder.Root preloader)
        {
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Table.ExitView"));
            // The table view's invite list (shown while an online table waits for players): a vertical scroll with its
            // content and pool under it, as the view's prefab holds it.
            if (preloader.Component == null)
                return;
            var holder = Field(preloader.Component, "_viewsHolder");
            foreach (var view in (System.Collections.IEnumerable)Field(holder, "_views"))
            {
                if (view == null || view.GetType().Name != "GameActivity")
                    continue;
                var scroll = (Component)Field(Field(view, "_inviteToTableGameUI"), "_scroll");
                var content = Control<UnityEngine.UI.VerticalLayoutGroup>(scroll.gameObject, "Content");
                foreach (var pair in new (string, object)[] { ("_layoutGroup", content), ("_content", content.transform), ("_poolContnet", Control<RectTransform>(scroll.gameObject, "Pool")),
                                                             ("_direction", Zentenex.Modules.InfiniteScroll.InfiniteScrollRect.DirectionVariants.Vertical) })
                    scroll.GetType().GetField(pair.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scroll, pair.Item2);
            }
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// The local resource category of the table's invite list (InviteToTableScrollAdapter: its header with the
        /// invite-all button, a friend's row), which no asset here holds: blank holder prefabs, kept under an inactive
        /// object so their copies come out active. Added to the scene's LocalResourcesManager once the lobby is reached.
        /// </summary>
        internal static void AddTableInviteHolders()
        {
            var game = typeof(Object).Assembly;
            var manager = game.GetType("Zentenex.Modules.ResourcesSystem.LocalResourcesManager");
            var instance = manager.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
            manager.GetMethod("InitData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, null);
            var data = (IDictionary<string, Zentenex.Helper.PrefabsManager.CategoryBase>)manager.GetField("_data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(instance);
            if (data.ContainsKey("friends_table_holders"))
                return;
            var holders = new GameObject("TableInviteHolders");
            holders.SetActive(false);
            Object.DontDestroyOnLoad(holders);
            var category = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.GameObjectCategory>();
            category.name = "friends_table_holders";
            foreach (var holder in new[]
            {
                new[] { "FriendsBlockTableHeader", "Assets.Scripts.GameTableUI.Views.Views.Shared.FriendsListGameUI.FriendsBlockTableHeader", "_blockNameLabel", "_inviteAllButton" },
                new[] { "InviteToTableFriendHolder", "Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI.InviteToTableFriendHolder", "_avatar", "_inviteButton" }
            })
            {
                var prefab = new GameObject(holder[0], typeof(RectTransform));
                prefab.transform.SetParent(holders.transform, false);
                Placeholders.Fill(prefab.AddComponent(game.GetType(holder[1], true)), holder[2], holder[3]);
                category.Dictionary[holder[0]] = prefab;
            }
            data[category.name] = category;
        }
    }
}
