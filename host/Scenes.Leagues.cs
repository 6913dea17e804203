using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The lobby root screen's leaderboard strip of the current league (RaitingScroll, job 21): a horizontal ScrollRect
        /// with its rating holder, its content (a HorizontalLayoutGroup) and its "blick" shown while the strip is empty; its
        /// own canvas, which the rows' visibility records ask for (VisibleValidator). Its rows are "raiting_holders" prefabs.
        /// </summary>
        private static void LeagueStrip(GameObject screen)
        {
            var strip = Control<ScrollRect>(screen, "RaitingScroll");
            ((RectTransform)strip.transform).sizeDelta = new Vector2(720f, 160f);
            strip.gameObject.AddComponent<Canvas>();
            strip.gameObject.AddComponent(Game("Assets.Scripts.Leagues.RaitingViewHolder"));
            var view = strip.gameObject.AddComponent(Game("Assets.Scripts.Leagues.RaitingScroll"));
            Set(view, "_content", Control<HorizontalLayoutGroup>(strip.gameObject, "Content").transform);
            Set(view, "_blick", Control<RectTransform>(strip.gameObject, "Blick"));
        }

        /// <summary>
        /// The strip's prefabs ("raiting_holders"): the separator after the top three, a player's place (UserRaitingPositionView:
        /// its shadow, avatar and the children its bindings name) and the empty block that fills an empty strip.
        /// </summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase RaitingHolders()
        {
            return Category("raiting_holders",
                Holder("Separator", "UnityEngine.UI.LayoutElement", null),
                Holder("UserRaitingPosition", "UserRaitingPositionView", row =>
                {
                    Placeholders.Fill(row, "_leftShadow", "_avatarView._avatarImage", "_avatarView._hatComponent");
                    AvatarIcon(row, "_avatarView");
                    Control<Text>(row.gameObject, "Position");
                    Control<RectTransform>(row.gameObject, "Gradient");
                    Control<Text>(row.gameObject, "UserName");
                    Control<TMPro.TextMeshProUGUI>(row.gameObject, "Chips");
                }),
                Holder("EmptyBlock", "UnityEngine.UI.LayoutElement", null));
        }

        /// <summary>
        /// The reward tiles of RewardManager's list, by the reward element each draws (job 21), one prefab per place: the ladder
        /// screen's group rows (LadderTable) and the season's dialog (LadderCompleted). Chips are a text (uGUI in the rows, TMP in
        /// the dialog), chests a chest per entry (RewardChest: its picture and count), a league move the icon of the league it
        /// leads to (MoveLeagueElement): in the rows, one league up or down from the player's; in the dialog, the player's
        /// league, which the season's result has already set to the new one.
        /// </summary>
        private static void RewardViews(SceneBuilder.Root manager)
        {
            if (manager.Component == null)
                return;
            var field = manager.Component.GetType().GetField("_views", BindingFlagsAll);
            var list = (System.Collections.IList)field.GetValue(manager.Component);
            var entry = field.FieldType.GetGenericArguments()[0];
            const string Draw = "Services.Rewards.DrawElementsLogic.";
            var tiles = new (string Name, GameObject Table, GameObject Completed)[]
            {
                ("chips", Tile(Draw + "TextValueElement", "_textComponent", ("_textKey", "chips")), Tile(Draw + "UguiTextValueElement", "_textComponent", ("_textKey", "chips"))),
                ("leagueUp", Tile(Draw + "MoveLeagueElement", "_icon", ("_type", "leagueUp"), ("_offset", 1)), Tile(Draw + "MoveLeagueElement", "_icon", ("_type", "leagueUp"), ("_offset", 0))),
                ("leagueDown", Tile(Draw + "MoveLeagueElement", "_icon", ("_type", "leagueDown"), ("_offset", -1)), Tile(Draw + "MoveLeagueElement", "_icon", ("_type", "leagueDown"), ("_offset", 0))),
                ("chests", ChestTile(), ChestTile()),
            };
            foreach (var tile in tiles)
            {
                var links = new Services.Rewards.RewardLinksObject();
                links.Links[Services.Rewards.PositionUsed.LadderTable] = tile.Table;
                links.Links[Services.Rewards.PositionUsed.LadderCompleted] = tile.Completed;
                var views = System.Activator.CreateInstance(entry);
                entry.GetField("Name").SetValue(views, tile.Name);
                entry.GetField("Links").SetValue(views, links);
                list.Add(views);
            }
        }

        /// <summary>A reward tile's prefab: its fade and layout element (on the tile, which its row fades and lays out), the field it draws on and its plain values.</summary>
        private static GameObject Tile(string typeName, string drawn, params (string Field, object Value)[] values)
        {
            var tile = drawn == null ? Row(typeName) : Row(typeName, drawn);
            var logic = tile.GetComponent(Game(typeName));
            Set(logic, "_canvasGroup", tile.AddComponent<CanvasGroup>());
            Set(logic, "_layoutElement", tile.AddComponent<LayoutElement>());
            foreach (var (name, value) in values)
                Set(logic, name, value);
            return tile;
        }

        /// <summary>The chests' tile: its children are the chests it draws, copies of its chest prefab (RewardChest: picture, count).</summary>
        private static GameObject ChestTile()
        {
            const string Chest = "Assets.Scripts.Services.Rewards.DrawElementsLogic.ChestDrawElement";
            var tile = Tile(Chest, null);
            Placeholders.FillPrefab(tile.GetComponent(Game(Chest)), "_chestRewardPrefab");
            Placeholders.Fill(tile.GetComponent(Game(Chest)), "_chestRewardPrefab._chestImage", "_chestRewardPrefab._amountText");
            return tile;
        }

        /// <summary>
        /// Blank 256x256 pictures in a sprite category, by key and name: the stock avatars, the leagues' icons ("league_icons", by
        /// the server's league names), the chests' shop pictures ("shop_icons", by the server's chest aliases).
        /// </summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase Sprites(string name, params (string Key, string Name)[] sprites)
        {
            var category = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.SpriteCategory>();
            category.name = name;
            foreach (var (key, spriteName) in sprites)
            {
                var sprite = Sprite.Create(new Texture2D(256, 256), new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
                sprite.name = spriteName;
                category.Dictionary[key] = sprite;
            }
            return category;
        }

        private static Zentenex.Helper.PrefabsManager.CategoryBase LeagueIcons()
        {
            return Sprites("league_icons", StandIns.GameServer.State.LeagueBets.Select((bet, i) => ("league_" + (i + 1), "league_" + (i + 1))).ToArray());
        }

        private static Zentenex.Helper.PrefabsManager.CategoryBase ChestIcons()
        {
            return Sprites("shop_icons", StandIns.GameServer.State.ChestParts.Keys.Select(alias => (alias, alias)).ToArray());
        }
    }
}
