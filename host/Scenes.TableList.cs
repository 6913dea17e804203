using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const string Lobby2 = "Assets.Scripts.UI.Lobby.SelectTabelActivityV2.";

        /// <summary>
        /// The lobby table list's holder prefabs ("LobbyHoldersV2", by the names its adapter asks): the league panel (its
        /// slider, bet and play button), the player's rating panel and a row of two tables.
        /// </summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase LobbyHolders()
        {
            return Category("LobbyHoldersV2",
                _leaguesHolder = Holder("LeaguesHolder", Lobby2 + "LobbyLeaguesHolderV2", holder =>
                {
                    var controller = holder.gameObject.AddComponent(Game(Lobby2 + "LobbyLeaguesControllerV2"));
                    Set(holder, "_leagueController", controller);
                    Set(controller, "_lobbyLeaguesHolderV2", holder);
                    Placeholders.Fill(controller, "_slider", "_betLabel", "_playButton", "_buyChipsButton", "_lockedZoneFillImage", "_lockedZoneLineFillImage",
                        "_unlockedZoneLineFillImage", "_lockedZoneSlider", "_avaliableZoneSlider", "_lockedObj", "_states", "_maxWinChips", "_tipBlockHandlerDirector");
                }),
                _ratingHolder = Holder("LobbyRatingHolder", Lobby2 + "LobbyRatingHolder", holder => Placeholders.Fill(holder, "_avatar._avatarImage", "_avatar._hatComponent", "_userName",
                    "_ratingAmountLabel", "_timeLeftLabel", "_iconImage", "_slider", "_userPositionLabel", "_states", "_multiCollorImage", "_lLines", "_rLines", "_nextLeague", "_prevLeague")),
                Holder("RoomHolder", "Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.LobbyTableHolder", holder =>
                {
                    // Each table is a button; the prefab's click calls the row's OnClick with the table's index (0 upper, 1 lower).
                    foreach (var table in new[] { "_upperTableView", "_lowerTableView" })
                    {
                        Placeholders.Fill(holder, table + "._kindFilterImage", table + "._states", table + "._avatars", table + "._tableSkinsByBet",
                            table + "._cardsCount", table + "._gameKindSprite", table + "._canvasGroup");
                        ((Component)Get(holder, table)).gameObject.AddComponent<Button>();
                    }
                }));
        }

        /// <summary>The league and rating panels' prefabs: the list's content holds a copy of each, which its adapter pools.</summary>
        private static GameObject _leaguesHolder, _ratingHolder;

        /// <summary>
        /// The lobby's table list, which the lobby's root screen holds in its prefab (no asset here holds it): the list view
        /// (LobbyTablesAdapterView) over its scroll (LobbyScroll); the list's "create table" event, raised by the league
        /// panel's play button, calls quick game (a call set in the prefab). Built inactive under the screen, then switched
        /// on, as a shown prefab's copy wakes.
        /// </summary>
        internal static Component TableList(Transform screen, UnityEngine.Events.UnityAction quickGame)
        {
            var root = new GameObject("LobbyTables", typeof(RectTransform));
            root.SetActive(false);
            root.transform.SetParent(screen, false);
            var view = root.AddComponent(Game("Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.LobbyTablesAdapterView"));
            var scroll = Control<RectTransform>(root, "Scroll").gameObject.AddComponent(Game("Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll.LobbyScroll"));
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(720f, 1280f);
            var content = Control<VerticalLayoutGroup>(scroll.gameObject, "Content");
            Object.Instantiate(_ratingHolder, content.transform, false);
            Object.Instantiate(_leaguesHolder, content.transform, false);
            foreach (var pair in new (string, object)[] { ("_layoutGroup", content), ("_content", content.transform), ("_poolContnet", Control<RectTransform>(scroll.gameObject, "Pool")),
                                                           ("_direction", Zentenex.Modules.InfiniteScroll.InfiniteScrollRect.DirectionVariants.Vertical) })
                typeof(Zentenex.Modules.InfiniteScroll.InfiniteScrollRect).GetField(pair.Item1, BindingFlagsAll).SetValue(scroll, pair.Item2);
            scroll.GetType().GetField("CentringCurve").SetValue(scroll, new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            Set(view, "_scrollRect", scroll);
            var create = new UnityEngine.Events.UnityEvent();
            create.AddListener(quickGame);
            view.GetType().GetField("OnTableCreateClick").SetValue(view, create);
            root.SetActive(true);
            return view;
        }
    }
}
