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
        private const string AdRow = "Assets.Scripts.UI.Views.Lobby.Shop.AdShopHolder";
        private const string OfferView = "Assets.Scripts.Offers.UI.OfferSaleDialog";
        private const string PrizeView = "Assets.Scripts.UI.Views.Lobby.IncreasePrize.IncreasePrizeActivity";
        private const string PrizeButton = "Assets.Scripts.UI.Views.Lobby.IncreasePrize.IncreasePrizeOfferView";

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
                    Sell(options.ServerState);
                    options.AfterLobby = InLobby(Shop(options.ServerState, options.Report));
                    return true;
                case "free-chips":
                    Sell(options.ServerState);
                    options.AfterLobby = InLobby(FreeChips(options.ServerState, options.Report, false));
                    return true;
                case "house-ad":
                    Environment.SetEnvironmentVariable("DURAK_ADS_NO_FILL", "1");
                    Sell(options.ServerState);
                    options.AfterLobby = InLobby(FreeChips(options.ServerState, options.Report, true));
                    return true;
                case "offers":
                    Sell(options.ServerState);
                    options.ServerState.StoreProducts.Add(OfferPack.Id);
                    StoreListing.Products[OfferPack.Id] = new ProductMetadata("199.00 RUB", OfferPack.Id, OfferPack.Chips + " chips", "RUB", 199m);
                    options.AfterLobby = InLobby(Offers(options.ServerState, options.Report));
                    return true;
                case "increase-prize":
                    options.ServerState.IncreasePrize = new Newtonsoft.Json.Linq.JObject { { "moneyWinLimit", 5000 }, { "timeout", 1000 }, { "coefficient", 0.5 } };
                    options.AfterLobby = InLobby(IncreasePrize(options.ServerState, options.Report));
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The personal offer's store product: its id and the chips it gives (its listed description names them).</summary>
        private static readonly (string Id, int Chips) OfferPack = ("offer_pack1", 15000);

        /// <summary>The packs in the configs' StoreProducts and in the store's listing.</summary>
        private static void Sell(StandIns.GameServerState state)
        {
            foreach (var pack in Packs)
            {
                state.StoreProducts.Add(pack.Id);
                StoreListing.Products[pack.Id] = new ProductMetadata(pack.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " RUB", pack.Title, string.Empty, "RUB", pack.Price);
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
                    Tap(top, "BuyButton", "Buy");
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

        /// <summary>
        /// Job 17, free chips for a rewarded ad: the header's free-chips button opens the shop at the end of its list,
        /// where the ad row offers the chips; the player presses its take button, the ad (the ads stand-in) plays to
        /// its end, and the client asks the server for them (ActivateFreeAdvChips), which gives them; the client shows
        /// what it got and the row waits out the cooldown (its take button hidden). With <paramref name="houseAd"/> (`house-ad`)
        /// the Unity Ads network has no fill (`DURAK_ADS_NO_FILL`), so the ad goes to the fallback mediator, ZentenexAds:
        /// after its search for another ready mediator (about 5 s) its dialog (ZentenexAdsDialog) shows, and once its close
        /// button can be pressed the player presses it (the prefab's call, CompleteAds), which hands the ad's result to the row.
        /// </summary>
        private static Func<int, bool> FreeChips(StandIns.GameServerState state, Action<string> report, bool houseAd)
        {
            const string HouseAdView = "Assets.Scripts.UI.Dialogs.ZentenexAdsDialog";
            string job = houseAd ? "house-ad" : "free-chips", shown = null;
            int step = 0, asked = -1;
            long before = 0;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var row = Shown(AdRow);
                var dialog = Hands.Find(HouseAdView) is UINavigator.Core.UIViewComponents.UIView ad && ad.ViewState == UINavigator.Core.UIViewComponents.UIView.State.Shown ? ad : null;
                if (step == 0 && frame > 30 && Hands.TapChild(HeaderView, "FreeChips"))
                {
                    report("user: presses the header's free chips button");
                    step = 1;
                }
                else if (step == 1 && row != null)
                {
                    before = account.Chips;
                    report($"the shop's ad row offers {Text(row, "_chipsCount")} chips; user: presses its take button");
                    Tap(row, "TakeButton", "TakeNow");
                    asked = frame; step = houseAd ? 2 : 3;
                }
                else if (step == 2 && dialog != null && Screens.Current().StartsWith("ZentenexAdsDialog") && ((CanvasGroup)dialog.GetType().GetField("_closeBtn", Members).GetValue(dialog)).blocksRaycasts)
                {
                    shown = $"Unity Ads ready {UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")}, ZentenexAdsDialog shown {(frame - asked) / 60} s after the take, " +
                            $"server chips then {account.Chips}; ";
                    report("user: presses the house ad's close button");
                    Tap(dialog, "_closeBtn", "CompleteAds");
                    step = 3;
                }
                else if (step == 3 && (long)EconomyJobs.Stored("Chips") != before && Screens.Current().StartsWith("PurchaseResultDialog"))
                {
                    report($"job {job} done: {shown}server chips {before} -> {account.Chips}; client chips {EconomyJobs.Stored("Chips")}, showing {Screens.Current().Split(' ')[0]}; " +
                           $"the row waits ({State(row)}), next ad chips in {Timer("Banner") / 1000} s" + (houseAd ? $"; ZentenexAdsDialog still shown under it {dialog != null}" : ""));
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job {job} failed at step {step}: server chips {account.Chips}, client chips {EconomyJobs.Stored("Chips")}, showing {Screens.Current()}");
                return false;
            };
        }

        /// <summary>
        /// Job 17, the prize increase: offered by the configs (IncreasePrize), its offer opens on its own once the player
        /// has stayed on the lobby for the configs' timeout (IncreasePrizeController's timer, built by LobbyManager's
        /// start and started by each lobby activation, OnTableActivityLoaded). Any view change stops it, so the dialogs
        /// this first entry opens (daily bonus, league) stop it: the host builds and starts it again as a lobby start
        /// with no dialog does. The player closes the offer and the dialogs of the lobby's entry (the back key), and the
        /// lobby's "+N%" button (IncreasePrizeOfferView) opens the offer again; he presses its ad button, the ad plays to its end, and the client asks the server (IncreasePrize),
        /// which activates it until its next time.
        /// </summary>
        private static Func<int, bool> IncreasePrize(StandIns.GameServerState state, Action<string> report)
        {
            int step = 0;
            string offered = null, button = null;
            Component lobby = null;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var view = Hands.Find(PrizeView);
                bool shown = view != null && view.gameObject.activeInHierarchy && Screens.Current().StartsWith("IncreasePrizeActivity");
                if (step == 0 && frame == 30)
                {
                    report("the lobby builds and starts the prize increase's timer (IncreasePrizeController.ConstructTimer, CheckLobbyTimer)");
                    var controller = typeof(Object).Assembly.GetType("Assets.Scripts.IncreasePrize.IncreasePrizeController");
                    controller.GetMethod("ConstructTimer").Invoke(null, null);
                    controller.GetMethod("CheckLobbyTimer").Invoke(null, null);
                }
                else if (step == 0 && shown)
                {
                    offered = ((Text)view.GetType().GetField("_percentsText", Members).GetValue(view)).text;
                    report($"the prize increase offers {offered}; user: closes it");
                    view.GetType().GetMethod("OnCloseButtonClicked").Invoke(view, null);
                    step = 1;
                }
                else if (step == 1 && SocialJobs.BackToLobby() && Hands.Find(PrizeButton) is Component lobbyButton && lobbyButton.gameObject.activeInHierarchy)
                {
                    // Its percents and glow: the glow is on only while the prize is increased and the lobby's root screen is on top.
                    var glow = lobbyButton.transform.Find("IncreasePrizeGlow").gameObject.activeSelf ? "on" : "off";
                    button = $"the lobby's button \"{lobbyButton.transform.Find("PercentsText").GetComponent<TMPro.TMP_Text>().text}\" (glow {glow})";
                    report($"{button}; user: presses it");
                    User.Tap(lobbyButton.transform.Find("Button").gameObject);
                    lobby = lobbyButton;
                    step = 2;
                }
                else if (step == 2 && shown)
                {
                    report("the offer is open again; user: presses its ad button");
                    Tap(view, "_adButtonPanel/ShowAdButton", "OnShowAdButtonClicked");
                    step = 3;
                }
                else if (step == 3 && (bool)EconomyJobs.Stored("IsPrizeIncreased") && !Screens.Current().StartsWith("IncreasePrizeActivity"))
                {
                    // The lobby's button after the server's answer (IncreasePrizeOfferView.UpdateLayout): hidden and waiting on the next offer's timer.
                    var after = lobby.gameObject.activeSelf ? "stays shown" : "hides until the next offer";
                    report($"job increase-prize done: offered {offered}, closed; {button} opened it again; server: increased {account.IsPrizeIncreased}, next at {account.NextPrizeIncreaseTime}; " +
                           $"client: increased {EconomyJobs.Stored("IsPrizeIncreased")}, next at {EconomyJobs.Stored("NextPrizeIncreaseActivationTime")}; showing {Screens.Current().Split(' ')[0]}; " +
                           $"after the ad the button {after} (timer {(Subscribed("IncreasePrizeNextOffer", lobby) ? "subscribed" : "not subscribed")})");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job increase-prize failed at step {step}: showing {Screens.Current()}");
                return false;
            };
        }

        /// <summary>
        /// Job 16, personal offers: the server makes the player an offer for an hour and sends the player's offers
        /// (UpdateOffers); the offer's push, tapped, opens the offer's dialog (through the boot scene's push controller, job 15's),
        /// painted with the current offer: its chips, its price against the packs'; the lobby counts down its time left.
        /// </summary>
        private static Func<int, bool> Offers(StandIns.GameServerState state, Action<string> report)
        {
            return frame =>
            {
                if (frame == 30)
                {
                    var now = StandIns.GameServerState.Now;
                    report("server: makes the player an offer of " + OfferPack.Id);
                    StandIns.GameServer.GiveOffer(state.Accounts.Values.Single().Id, new Newtonsoft.Json.Linq.JObject
                    {
                        { "type", "regular" }, { "created", now }, { "storeId", OfferPack.Id }, { "value", new Newtonsoft.Json.Linq.JObject { { "chips", OfferPack.Chips } } },
                        { "showTime", new Newtonsoft.Json.Linq.JObject { { "start", now - 60000 }, { "end", now + 3600000 } } }
                    });
                }
                else if (frame == 40)
                {
                    report("user: taps the offer's push");
                    Firebase.Messaging.FirebaseMessaging.Deliver(new System.Collections.Generic.Dictionary<string, string> { { "type", "offer" } }, true);
                }
                var view = Hands.Find(OfferView);
                if (frame > 40 && view != null && Screens.Current().StartsWith("OfferSaleDialog"))
                {
                    var card = (Component)view.GetType().GetField("_regularOfferView", Members).GetValue(view);
                    string Label(string field) => card.GetType().BaseType.GetField(field, Members)?.GetValue(card) is Text t ? t.text : ((TMPro.TMP_Text)card.GetType().BaseType.GetField(field, Members).GetValue(card)).text;
                    var skin = Hands.Find("Assets.Scripts.Offers.UI.OfferSkinLobby");
                    report($"job offers done: the dialog shows {Label("_chipsCountLabel")} chips for {Label("_newPriceLabel")} instead of {Label("_oldPriceLabel")} ({Label("_profitLabel")}); " +
                           $"the lobby counts down {((TMPro.TMP_Text)skin.GetType().GetField("_timerLabel", Members).GetValue(skin)).text}");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job offers failed: showing {Screens.Current()}");
                return false;
            };
        }

        private static string State(Component row)
        {
            return row == null ? "gone" : row.GetType().GetField("_state", Members).GetValue(row).ToString();
        }

        /// <summary>The time left on one of the client's timers (TimersManager), in ms.</summary>
        private static long Timer(string name)
        {
            return (long)Timers().GetType().GetMethod("GetTimerTimeLeft").Invoke(Timers(), new[] { TimerType(name) });
        }

        /// <summary>Whether the view is among the subscribers of one of the client's timers (TimersManager).</summary>
        private static bool Subscribed(string name, Component view)
        {
            var subscribers = (System.Collections.IDictionary)Timers().GetType().GetField("_timersSubscribers", Members).GetValue(Timers());
            return subscribers[TimerType(name)] is System.Collections.IList list && list.Contains(view);
        }

        private static object Timers()
        {
            var timers = typeof(Object).Assembly.GetType("Assets.Scripts.Timers.TimersManager");
            return timers.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
        }

        private static object TimerType(string name)
        {
            return Enum.Parse(typeof(Object).Assembly.GetType("Assets.Scripts.Timers.TimerType"), name);
        }

        /// <summary>The first row of the named class that the shop's list shows, or null.</summary>
        private static Component Shown(string typeName)
        {
            var type = typeof(Object).Assembly.GetType(typeName);
            return Object.FindObjectsOfType(type).Cast<Component>().FirstOrDefault(r => r is Zentenex.Modules.InfiniteScroll.ViewHolder && r.gameObject.activeInHierarchy
                && r.GetComponentInParent(typeof(Object).Assembly.GetType(ShopView)) != null && r.transform.parent.name == "Content");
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
        /// Taps the row's button: the row prefab calls the row's method on click (a call set in the prefab, which no
        /// asset here holds), so the host adds that call once to the shown copy first.
        /// </summary>
        private static void Tap(Component row, string buttonName, string method)
        {
            var button = row.transform.Find(buttonName).GetComponent<Button>();
            if (Wired.Add(button))
                button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), row, method));
            User.Tap(button.gameObject);
        }

        private static readonly System.Collections.Generic.HashSet<Button> Wired = new System.Collections.Generic.HashSet<Button>();
    }
}
