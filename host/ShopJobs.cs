using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The shop's jobs (`--job NAME`, after <see cref="EconomyJobs"/>): the player's taps in the shop and on the free-chips
    /// offers, frame by frame, and a last line telling what the server stand-in and the client hold.
    /// </summary>
    public static class ShopJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string HeaderView = "Assets.Scripts.UI.Views.Lobby.Header.HeaderView";
        private const string ShopView = "Assets.Scripts.UI.Views.Lobby.Shop.ShopActivity";
        private const string PackRow = "UI.Views.Lobby.Shop.PurchaseHolder";

        /// <summary>The chips packs the store sells: id, its listed title (which names the chips) and price.</summary>
        private static readonly (string Id, string Title, decimal Price)[] Packs =
        {
            ("chips_pack1", "1000 chips", 99m), ("chips_pack2", "5000 chips", 399m), ("chips_pack3", "20000 chips", 1290m)
        };

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            options.ServerState = options.ServerState ?? new StandIns.GameServerState();
            switch (name)
            {
                case "shop":
                    foreach (var pack in Packs)
                    {
                        options.ServerState.StoreProducts.Add(pack.Id);
                        StoreListing.Products[pack.Id] = new ProductMetadata(pack.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " RUB", pack.Title, string.Empty, "RUB", pack.Price);
                    }
                    options.AfterLobby = InLobby(Shop(options.ServerState, options.Report));
                    return true;
                default:
                    return false;
            }
        }

        private static Func<BootResult, bool> InLobby(Func<int, bool> step)
        {
            int frames = 0;
            return result => step(frames++);
        }

        /// <summary>
        /// Job 16: the header's chips button opens the shop, which lists the store's chips packs (a row each, with its
        /// chips and price); the player presses the top row's buy button. The billing stand-in answers unpaid unless a
        /// test has set it to answer paid; a paid purchase is sent to the server (CheckPurchase), which credits the pack
        /// and answers PurchaseCompleted.
        /// </summary>
        private static Func<int, bool> Shop(StandIns.GameServerState state, Action<string> report)
        {
            int step = 0, asked = -1;
            long before = 0;
            string listed = null, bought = null;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                if (step == 0 && frame > 30 && Hands.TapChild(HeaderView, "SoftCurrencyButton"))
                {
                    report("user: presses the header's chips button");
                    step = 1;
                }
                else if (step == 1 && Rows().Length > 0)
                {
                    var rows = Rows();
                    listed = string.Join(", ", rows.Select(r => Text(r, "_chips") + " for " + Text(r, "_price")));
                    report($"the shop lists {rows.Length} rows: {listed}");
                    var top = rows[0];
                    before = account.Chips;
                    var info = top.GetType().GetField("_info", Members).GetValue(top);
                    bought = ((Product)info.GetType().GetField("Product").GetValue(info)).definition.id + " of " + info.GetType().GetField("ChipsAdd").GetValue(info) + " chips";
                    report("user: presses the buy button of " + bought);
                    TapBuy(top);
                    asked = frame; step = 2;
                }
                else if (step == 2 && frame - asked > 120)
                {
                    report($"job shop done: lists {listed}; buys {bought}: server chips {before} -> {account.Chips}, purchases {account.Purchases.Count}; " +
                           $"client chips {EconomyJobs.Stored("Chips")}; showing {Screens.Current()}");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job shop failed at step {step}: server chips {account.Chips}, showing {Screens.Current()}");
                return false;
            };
        }

        /// <summary>The shop's chips rows on show, in the list's order.</summary>
        private static Component[] Rows()
        {
            var type = typeof(Object).Assembly.GetType(PackRow);
            return Object.FindObjectsOfType(type).Cast<Component>().Where(r => r.gameObject.activeInHierarchy)
                .OrderBy(r => ((Zentenex.Modules.InfiniteScroll.ViewHolder)r).Position).ToArray();
        }

        private static string Text(Component owner, string field)
        {
            return ((TMPro.TMP_Text)owner.GetType().GetField(field, Members).GetValue(owner)).text;
        }

        /// <summary>
        /// Taps the row's buy button: the row prefab calls the holder's Buy on click (a call set in the prefab, which no
        /// asset here holds), so the host adds that call once to the shown copy first.
        /// </summary>
        private static void TapBuy(Component row)
        {
            var button = row.transform.Find("BuyButton").GetComponent<Button>();
            if (Wired.Add(button))
                button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), row, "Buy"));
            User.Tap(button.gameObject);
        }

        private static readonly System.Collections.Generic.HashSet<Button> Wired = new System.Collections.Generic.HashSet<Button>();
    }
}
