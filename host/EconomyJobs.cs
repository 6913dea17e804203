using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UINavigator.Core.UIViewComponents;

namespace Host
{
    /// <summary>
    /// Jobs the start runs once the lobby is reached (`--job NAME`): the player's taps, frame by frame, and a last line
    /// telling what the server stand-in and the client hold ("job NAME done: ..." or "job NAME failed: ...").
    /// </summary>
    public static class EconomyJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string DailyBonusView = "Assets.Scripts.UI.Views.Lobby.DailyBonus.DailyBonusActivity";
        private const string HeaderView = "Assets.Scripts.UI.Views.Lobby.Header.HeaderView";

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            options.ServerState = options.ServerState ?? new StandIns.GameServerState();
            switch (name)
            {
                case "daily-bonus":
                    options.AfterLobby = FramesInLobby(DailyBonus(options.ServerState, options.Report));
                    return true;
                case "bankrupt":
                    options.AfterLobby = FramesInLobby(Bankrupt(options.ServerState, options.Report));
                    return true;
                case "purchase":
                    options.ServerState.StoreProducts.Add("chips_pack");
                    options.AfterLobby = FramesInLobby(Purchase(options.ServerState, options.Report));
                    return true;
                default:
                    return ShopJobs.Select(name, options);
            }
        }

        /// <summary>A job's step called with the frames since the lobby was reached (AfterLobby is called once a frame from then on).</summary>
        private static Func<BootResult, bool> FramesInLobby(Func<int, bool> step)
        {
            int frames = 0;
            return result => step(frames++);
        }

        /// <summary>A value the client keeps for the signed-in player (PlayerDataStorage).</summary>
        public static object Stored(string name)
        {
            return typeof(UnityEngine.Object).Assembly.GetType("Assets.Scripts.PlayerData.PlayerDataStorage").GetProperty(name).GetValue(null);
        }

        private static bool Shown(Component view)
        {
            return view is UIView v && v.ViewState == UIView.State.Shown;
        }

        /// <summary>
        /// Job 16, a purchase as the shop's buy button makes it (IAPHelper.StartPurchase with a store product): the billing
        /// stand-in answers it unpaid, so the purchase fails, no receipt reaches the server and no chips are given.
        /// </summary>
        private static Func<int, bool> Purchase(StandIns.GameServerState state, Action<string> report)
        {
            var helperType = typeof(UnityEngine.Object).Assembly.GetType("IAPHelper");
            object product = null;
            long before = 0;
            int asked = -1;
            bool started = false;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var helper = helperType.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
                if (product == null)
                {
                    var products = (Array)helperType.GetMethod("GetProducts", Members).Invoke(helper, null);
                    if (products.Length > 0)
                    {
                        product = products.GetValue(0);
                        before = account.Chips;
                        report($"user: buys {((UnityEngine.Purchasing.Product)product).definition.id} of {products.Length} products");
                        helperType.GetMethod("StartPurchase").Invoke(helper, new[] { product });
                        asked = frame;
                        started = (bool)helperType.GetField("_isPurchaseInProgress", Members).GetValue(helper);
                    }
                }
                else if (frame - asked > 60 && !(bool)helperType.GetField("_isPurchaseInProgress", Members).GetValue(helper))
                {
                    report($"job purchase done: {(started ? "started, then failed unpaid" : "never started")}; server chips {before} -> {account.Chips}, purchases {account.Purchases.Count}; client chips {Stored("Chips")}");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job purchase failed: product {(product == null ? "none" : "asked")}, server chips {account.Chips}");
                return false;
            };
        }

        /// <summary>
        /// Job 17, bankrupt top-up: what NoChipsActivity calls once its ad has been watched (LobbyManager.ActivateBankruptChips).
        /// While the player still holds the lowest bet the server refuses it; once the chips are lost (set on the server
        /// stand-in, as a lost game leaves them) it gives the bankrupt chips and the client counts the activation.
        /// </summary>
        private static Func<int, bool> Bankrupt(StandIns.GameServerState state, Action<string> report)
        {
            var lobby = typeof(UnityEngine.Object).Assembly.GetType("Assets.Scripts.UI.LobbyManager");
            int asked = -1, step = 0;
            string refused = null;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var instance = lobby.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
                if (step == 0 && frame > 30)
                {
                    report($"user: asks for bankrupt chips holding {account.Chips}");
                    lobby.GetMethod("ActivateBankruptChips").Invoke(instance, null);
                    asked = frame; step = 1;
                }
                else if (step == 1 && frame - asked > 60)
                {
                    refused = $"refused at {account.Chips} chips, showing {Screens.Current()?.Split(' ')[0]}: server activations {account.BankruptActivations}, client activations {Stored("BunkruptChipsActivations")}";
                    account.Chips = state.LeagueBets[0] / 2;
                    report($"user: asks for bankrupt chips holding {account.Chips}");
                    lobby.GetMethod("ActivateBankruptChips").Invoke(instance, null);
                    asked = frame; step = 2;
                }
                else if (step == 2 && (long)Stored("BunkruptChipsActivations") == 1 && (long)Stored("Chips") == account.Chips)
                {
                    report($"job bankrupt done: {refused}; given at {state.LeagueBets[0] / 2} chips: server chips {account.Chips}, activations {account.BankruptActivations}, client chips {Stored("Chips")}, client activations {Stored("BunkruptChipsActivations")}");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job bankrupt failed at step {step}: server chips {account.Chips}, client chips {Stored("Chips")}, client activations {Stored("BunkruptChipsActivations")}");
                return false;
            };
        }

        /// <summary>
        /// Job 18: the lobby opens the daily bonus on entry while today's waits; the player presses its take button, which
        /// claims it (ActivateDaily) and closes it; the chips come back; then the header's button opens the bonus again,
        /// which shows the player's day.
        /// </summary>
        private static Func<int, bool> DailyBonus(StandIns.GameServerState state, Action<string> report)
        {
            bool taken = false, closed = false, headerTapped = false;
            long before = 0;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var view = Hands.Find(DailyBonusView);
                bool more = frame < 900;
                if (!taken)
                {
                    bool waiting = Shown(view) && (bool)view.GetType().GetProperty("NeedToShowDailyReward").GetValue(view);
                    before = account.Chips;
                    taken = waiting && Hands.TapButton(DailyBonusView, "_takeButton", "OnTakeButtonClicked");
                    if (taken) report("user: presses the daily bonus's take button");
                }
                else if (!(closed |= !Shown(view)) || (long)Stored("Chips") != before + state.DailyBonusChips) { }
                else if (!headerTapped)
                {
                    headerTapped = Hands.TapChild(HeaderView, "DailyBonusButton");
                    if (headerTapped) report("user: presses the header's daily bonus button");
                }
                else if (Shown(view))
                {
                    var day = ((TMPro.TMP_Text)view.GetType().GetField("_dayLabel", Members).GetValue(view)).text;
                    report($"job daily-bonus done: server chips {before} -> {account.Chips}, bonus date {account.LastBonusDate:yyyy-MM-dd}; " +
                           $"client chips {Stored("Chips")}; the header's bonus shows day {day} of {Stored("CurrentDailyBonusDay")}");
                    return false;
                }
                if (!more)
                    report($"job daily-bonus failed: taken {taken}, closed {closed}, header tapped {headerTapped}, server chips {account.Chips}, client chips {Stored("Chips")}");
                return more;
            };
        }
    }
}
