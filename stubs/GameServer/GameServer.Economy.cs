// Stand-in for the game server: chips (purchases checked by the billing stand-in's receipt validation or the store's record), daily bonus, free and bankrupt chips, statistics.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing.Security;
using MessageType = Assets.Multiplayer.MessageType;
using ErrorType = Assets.Multiplayer.ErrorType;

namespace StandIns
{
    public sealed partial class GameServer
    {
        private void AddEconomyHandlers()
        {
            OnSignedIn(MessageType.GetChips, (s, m) => SendChips(s.Account));
            OnSignedIn(MessageType.GiveTutorialChips, GiveTutorialChips);
            OnSignedIn(MessageType.CheckPurchase, (s, m) => Notice(s, m, () => CheckPurchase(s, m)));
            OnSignedIn(MessageType.ActivateDaily, ActivateDaily);
            OnSignedIn(MessageType.ActivateBankruptChips, (s, m) => Notice(s, m, () => ActivateBankruptChips(s)));
            OnSignedIn(MessageType.ActivateFreeAdvChips, (s, m) => Notice(s, m, () => ActivateFreeAdvChips(s)));
            // No prize increase is offered (the configs hold none), so the client's request is refused.
            OnSignedIn(MessageType.IncreasePrize, (s, m) => Notice(s, m, () => s.SendError(ErrorType.IncreasePrizeNotActive)));
            OnSignedIn(MessageType.GetStatistics, GetStatistics);
        }

        private static void SendChips(ServerAccount account)
        {
            account.Session?.Send(MessageType.ServerUpdatedChipsAmount, new JObject { { "Chips", account.Chips } });
        }

        /// <summary>The tutorial's chips, given once per account.</summary>
        private void GiveTutorialChips(Session session, JObject message)
        {
            var account = session.Account;
            if (!account.IsTutorialChipsGiven)
            {
                account.IsTutorialChipsGiven = true;
                account.Chips += _state.TutorialChips;
            }
            SendChips(account);
        }

        /// <summary>
        /// Credits a purchase only when the billing stand-in's receipt validation (Unity IAP's CrossPlatformValidator
        /// with the app's keys) accepts the receipt, or, for a receipt it cannot validate, when the store's own record
        /// holds the receipt's transaction as paid; once per store transaction; the chips are the pack's count the
        /// client sends as data. Anything else answers PurchaseCompleted unsuccessful and gives nothing.
        /// </summary>
        private void CheckPurchase(Session session, JObject message)
        {
            var account = session.Account;
            var receipt = (string)message["receipt"];
            string transaction = null, paid = null;
            try { transaction = (string)JObject.Parse(receipt ?? string.Empty)["TransactionID"]; }
            catch (JsonException) { }
            try
            {
                var purchase = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier).Validate(receipt).FirstOrDefault();
                if (purchase != null) paid = transaction = purchase.transactionID;
            }
            catch (IAPSecurityException e)
            {
                paid = UnityEngine.Purchasing.Store.PaidProduct(transaction) != null ? transaction : null;
                Write("receipt not validated (" + e.Message + "); the store's record: " + (paid != null ? "paid" : "no such payment"));
            }
            long chips = 0;
            bool success = paid != null && long.TryParse((string)message["data"], out chips);
            if (success && account.Purchases.Add(paid)) account.Chips += chips;
            session.Send(MessageType.PurchaseCompleted, new JObject { { "success", success }, { "purchaseId", transaction ?? string.Empty } });
            if (success) SendChips(account);
        }

        private void ActivateDaily(Session session, JObject message)
        {
            var account = session.Account;
            var today = DateTime.UtcNow.Date;
            if (account.LastBonusDate < today)
            {
                account.BonusDay = NextBonusDay(account);
                account.LastBonusDate = today;
                account.Chips += _state.DailyBonusChips;
            }
            SendChips(account);
        }

        /// <summary>Bankrupt chips: only below the lowest bet, and only as many times as the configs allow.</summary>
        private void ActivateBankruptChips(Session session)
        {
            var account = session.Account;
            if (account.Chips >= _state.LeagueBets[0] || account.BankruptActivations >= _state.BankruptActivations)
            {
                session.SendError(ErrorType.BankruptChipsError);
                return;
            }
            account.BankruptActivations++;
            account.Chips += _state.BankruptChips;
            session.Send(MessageType.ActivateBankruptChips, new JObject { { "Activations", account.BankruptActivations } });
            SendChips(account);
        }

        /// <summary>The chips for a watched ad: the league's AdvChipsValues amount, once per FreeAdvChips cooldown.</summary>
        private void ActivateFreeAdvChips(Session session)
        {
            var account = session.Account;
            var now = GameServerState.Now;
            if (!IsFreeAdvChipsReady(account, now))
            {
                session.SendError(ErrorType.AdvChipsError);
                return;
            }
            account.LastFreeAdvChipsTime = now;
            account.Chips += _state.FreeAdvChips;
            session.Send(MessageType.ActivateFreeAdvChips, new JObject
            {
                { "LastActivationTime", now }, { "CurrentServerTime", now }, { "AdvViewsWithoutTimeout", 0 }
            });
            SendChips(account);
        }

        private bool IsFreeAdvChipsReady(ServerAccount account, long now)
        {
            return now - account.LastFreeAdvChipsTime >= _state.FreeAdvChipsCooldown;
        }

        private void GetStatistics(Session session, JObject message)
        {
            ServerAccount account;
            if (!_state.Accounts.TryGetValue((string)message["PlayerId"] ?? string.Empty, out account)) return;
            session.Send(MessageType.GetStatistics, new JObject { { "PlayerId", account.Id }, { "Statistics", Statistics(account) } });
        }
    }
}
