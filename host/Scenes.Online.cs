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
            var holder = Value(preloader.Component, "_viewsHolder");
            foreach (var view in (System.Collections.IEnumerable)Value(holder, "_views"))
            {
                if (view == null || view.GetType().Name != "GameActivity")
                    continue;
                var scroll = (Component)Value(Value(view, "_inviteToTableGameUI"), "_scroll");
                var content = Control<UnityEngine.UI.VerticalLayoutGroup>(scroll.gameObject, "Content");
                foreach (var pair in new (string, object)[] { ("_layoutGroup", content), ("_content", content.transform), ("_poolContnet", Control<RectTransform>(scroll.gameObject, "Pool")),
                                                             ("_direction", Zentenex.Modules.InfiniteScroll.InfiniteScrollRect.DirectionVariants.Vertical) })
                    scroll.GetType().GetField(pair.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scroll, pair.Item2);
            }
        }

        private static object Value(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// The local resource category of the table's invite list (InviteToTableScrollAdapter: its header with the
        /// invite-all button, a friend's row), which no asset here holds: blank holder prefabs.
        /// </summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase TableInviteHolders()
        {
            return Category("friends_table_holders",
                Holder("FriendsBlockTableHeader", "Assets.Scripts.GameTableUI.Views.Views.Shared.FriendsListGameUI.FriendsBlockTableHeader", h => Placeholders.Fill(h, "_blockNameLabel", "_inviteAllButton")),
                Holder("InviteToTableFriendHolder", "Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI.InviteToTableFriendHolder", h => Placeholders.Fill(h, "_avatar", "_inviteButton")));
        }
    }
}
