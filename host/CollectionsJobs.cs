using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders;
using StandIns;
using UI.Views.Lobby.Collections.Holders;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.Purchasing;
using static Host.SocialJobs;

namespace Host
{
    /// <summary>
    /// Job 20's collections screen (`--job collections`): the lobby's collections button opens CollectionsActivity, which
    /// lists the player's collections (CollectionsAdapter's rows), offers chests for the current one, and updates when a
    /// chest adds pieces; its close button returns to the lobby.
    /// </summary>
    static class CollectionsJobs
    {
        private const string Screen = "Assets.Scripts.UI.Views.Lobby.Collections.CollectionsActivity";

        /// <summary>The item the server gives a piece of as the screen opens, unheard of by the client.</summary>
        private const string NewPiece = "smile_snowman";

        /// <summary>The chests the store sells for the collections (CollectionsAdapter's chest row: ids ending chest2, chest3), with their parts and price.</summary>
        private static readonly (string Id, int Parts, decimal Price)[] Chests = { ("durak.chest2", 12, 149m), ("durak.chest3", 30, 299m) };

        /// <summary>Sets the job's steps on the options (the chest jobs' collections, the store's chests).</summary>
        public static void Select(BootOptions options)
        {
            var state = ChestJobs.NextCollection(options.ServerState);
            options.ServerState = state;
            foreach (var chest in Chests)
            {
                var alias = chest.Id.Substring(chest.Id.LastIndexOf('.') + 1);
                state.ChestParts[alias] = chest.Parts;
                state.StoreProducts.Add(chest.Id);
                StoreListing.Products[chest.Id] = new ProductMetadata(chest.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " RUB", "CHEST " + alias, string.Empty, "RUB", chest.Price);
            }
            int frame = 0;
            var steps = Steps(Collections(state, options.Report), "collections", options.Report);
            // The screen's first opening shows the tutorial's collections page, which the player taps away.
            options.AfterLobby = result =>
            {
                TutorialJobs.PassShownPage(frame++, options.Report);
                return steps(result);
            };
        }

        /// <summary>
        /// The player presses the lobby's collections button (its prefab's call shows CollectionsActivity): the screen lists
        /// the collections with their items and pieces as the server holds them, the current one offering the store's
        /// chests. Buying one is refused unpaid (the billing stand-in): nothing is given. Then the server gives a chest,
        /// which opens over the screen; once the player has tapped it open, the screen lists its pieces. The chest's help
        /// button shows its help text (HelpDialog: a ContentDialog holding a LongTextView), which the dialog's close button
        /// closes, back to the screen. The screen's close button returns to the lobby.
        /// </summary>
        private static List<Step> Collections(GameServerState state, Action<string> report)
        {
            ServerAccount me = null;
            UIView chest = null;
            GameObject chestButton = null;
            string first = null, shown = null, listed = null, refused = null, bought = null;
            return new List<Step>
            {
                new Step("the lobby's entry dialogs closed", r => (me = Me(state, r)) != null && BackToLobby()
                    && Hands.WireChild(Header, "CollectionsButton", v => () => Assets.Scripts.Helpers.UINavigationHelper.ShowUnique("CollectionsActivity")),
                    r =>
                    {
                        me.ItemParts[NewPiece] = new HashSet<int> { 0 };
                        report($"server: holds a piece of {NewPiece} the client has not heard of");
                        return Hands.TapChild(Header, "CollectionsButton") ? "user: presses the lobby's collections button" : null;
                    }),
                // The screen lists the client's copy as it opens, then repaints with the server's answer (GetProfileCollectionsInfo).
                new Step("the collections listed", r => IsShown(Hands.Find(Screen)) && (first ??= Listing().Contains("chests") ? Listing() : null) != null
                    && Listing() != first && !Assets.Scripts.UI.Tutorial.TutorialController.Instance.IsShowing, r =>
                {
                    bool page = Zentenex.Helper.ClientOnlySaver.Instance.SmartHashtable.GetInt(Assets.Scripts.UI.Tutorial.TutorialController.TutorialPageType.CollectionsActivityPage.ToString(), 0) != 0;
                    shown = Listing();
                    listed = $"{first}, then {shown} (server collections {ChestJobs.ServerCollections(state, me)}), the tutorial's collections page {(page ? "passed" : "not shown")}";
                    report("the collections screen lists " + listed);
                    // A chest's buy button calls its ChestView's Buy (the row prefab's call).
                    Hands.WireChild(typeof(ChestView).FullName, "BuyButton", v => ((ChestView)v).Buy);
                    if (!Hands.TapChild(typeof(ChestView).FullName, "BuyButton")) return null;
                    bool started = (bool)Hands.Field(IAPHelper.Instance, "_isPurchaseInProgress");
                    bought = $"{Hands.Field<Product>(Hands.Find(typeof(ChestView).FullName), "_product").definition.id} {(started ? "started" : "not started")}";
                    return "user: presses the buy button of the chest row's first chest";
                }),
                new Step("the purchase answered", r => !(bool)Hands.Field(IAPHelper.Instance, "_isPurchaseInProgress"), r =>
                {
                    refused = $"chest purchase {bought}, answered unpaid: server chests {me.Chests.Count}, purchases {me.Purchases.Count}, showing {Screens.Current()?.Split(' ')[0]}";
                    var given = GameServer.AddChest(me, "wooden");
                    return $"server: gives chest {given.Id} ({given.Alias})";
                }),
                new Step("the chest opened over the screen", r => IsShown(chest = Hands.Find("Assets.Scripts.UI.Views.Table.Chest.ChestOpenActivity") as UIView), r =>
                {
                    chestButton = ChestJobs.ChestButton(chest);
                    return null;
                }),
                new Step("the chest tapped open and closed", r => !ChestJobs.TapChest(chest, chestButton) && Screens.Current()?.Contains("ChestOpenActivity") != true, r => "user: tapped the chest until it closed"),
                new Step("the screen lists the chest's pieces", r => IsShown(Hands.Find(Screen)) && Listing() != shown
                    // A chest's help button calls its ChestView's ShowHelp (the row prefab's call).
                    && Hands.WireChild(typeof(ChestView).FullName, "HelpButton", v => ((ChestView)v).ShowHelp), r =>
                {
                    listed = $"{listed}; {refused}; after the chest {Listing()} (server collections {ChestJobs.ServerCollections(state, me)})";
                    return Hands.TapChild(typeof(ChestView).FullName, "HelpButton") ? "user: presses the help button of the chest row's first chest" : null;
                }),
                new Step("the chest's help shown", r => Hands.Find(typeof(LongTextView).FullName) != null && Screens.Current()?.StartsWith("HelpDialog") == true, r =>
                {
                    var text = Hands.Find(typeof(LongTextView).FullName);
                    listed = $"{listed}; chest help showed \"{ProfileJobs.Text(text, "_textMessage")}\"";
                    ProfileJobs.CloseDialog(text);
                    return "user: closes the help";
                }),
                new Step("back on the collections screen", r => Screens.Current()?.StartsWith("CollectionsActivity") == true
                    && Hands.WireChild(Screen, "CloseButton", v => ((CollectionsActivity)v).OnCloseButtonClicked), r =>
                {
                    listed = $"{listed}, closed to {Screens.Current()?.Split(' ')[0]}";
                    return Hands.TapChild(Screen, "CloseButton") ? "user: presses the collections screen's close button" : null;
                }),
                new Step("back in the lobby", r => Screens.Current()?.Contains("CollectionsActivity") == false, r =>
                    $"job collections done: lists {listed}; closed, showing {Screens.Current()?.Split(' ')[0]}"),
            };
        }

        /// <summary>The screen's rows on show (not in its pool), in the list's order.</summary>
        private static Zentenex.Modules.InfiniteScroll.ViewHolder[] Rows()
        {
            var screen = Hands.Find(Screen);
            return screen == null ? new Zentenex.Modules.InfiniteScroll.ViewHolder[0] : screen.GetComponentsInChildren<Zentenex.Modules.InfiniteScroll.ViewHolder>()
                .Where(h => h.transform.parent.name == "Content").OrderBy(h => h.Position).ToArray();
        }

        /// <summary>
        /// What the screen's rows show: each collection's title (marked complete), its items' names and pieces ("n/m", or
        /// complete), the glass over a collection not yet open, and the chests offered with their price.
        /// </summary>
        private static string Listing()
        {
            var text = new System.Text.StringBuilder();
            foreach (var row in Rows())
            {
                switch (row)
                {
                    case CollectionsTitleWithTipsHolder title:
                        text.Append(text.Length == 0 ? string.Empty : "; ").Append(Hands.Field<TMPro.TMP_Text>(title, "_title").text)
                            .Append(Hands.Field<CanvasGroup>(title, "_isComplete").alpha > 0 ? " (complete)" : string.Empty).Append(':');
                        break;
                    case CollectionRowHolder items:
                        foreach (var item in Hands.Field<CollectionItemView[]>(items, "_items").Where(i => Hands.Field<CanvasGroup>(i, "_canvasGroup").alpha > 0))
                            text.Append(' ').Append(Hands.Field<TMPro.TMP_Text>(item, "_itemNameLabel").text).Append(' ')
                                .Append(Hands.Field<UnityEngine.UI.Image>(item, "_isComplete").enabled ? "complete" : Hands.Field<TMPro.TMP_Text>(item, "_partCountLabel").text);
                        break;
                    case CollectionScreenBoxHolder box when Hands.Field<CanvasGroup>(box, "_isGlassCanvasGroup").alpha > 0:
                        text.Append(" (under glass)");
                        break;
                    case DonateChestRowHolder chests:
                        text.Append(", chests ").Append(string.Join(", ", Hands.Field<ChestView[]>(chests, "_items").Where(c => Hands.Field<CanvasGroup>(c, "_canvasGroup").alpha > 0)
                            .Select(c => Hands.Field<TMPro.TMP_Text>(c, "_title").text + " for " + Hands.Field<TMPro.TMP_Text>(c, "_price").text)));
                        break;
                }
            }
            return text.ToString();
        }
    }
}
