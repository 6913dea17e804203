// Stand-in for the game server: sign-in (device, Google and VK as the sign-in stand-ins give them), tokens, accounts and configs.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;
using ErrorType = Assets.Multiplayer.ErrorType;

namespace StandIns
{
    public sealed partial class GameServer
    {
        private const string LocalProvider = "local", GoogleProvider = "gpga", VkProvider = "vk";

        private void AddAccountHandlers()
        {
            On(MessageType.LoadConfig, (s, m) => s.Send(MessageType.LoadConfig, LoadConfigReply()));
            On(MessageType.AuthByProvider, AuthByProvider);
            On(MessageType.Authorize, Authorize);
            On(MessageType.RefreshToken, RefreshToken);
            On(MessageType.NewAccount, NewAccount);
            On(MessageType.Register, Register);
            OnSignedIn(MessageType.RemoveProvider, RemoveProvider);
            OnSignedIn(MessageType.ChangeName, ChangeName);
            OnSignedIn(MessageType.DefaultAvatarSelected, (s, m) => Notice(s, m, () => s.Account.DefaultAvatarId = (string)m["DefaultAvatarId"]));
            OnSignedIn(MessageType.TutorialCompleted, (s, m) => s.Account.IsTutorialCompleted = true);
            OnSignedIn(MessageType.UpdateIDFA, (s, m) => s.Account.Idfa = (string)m["idfa"]);
            OnSignedIn(MessageType.DeviceInfo, (s, m) => s.Account.DeviceInfo = ParseInner(m, "deviceData"));
            OnSignedIn(MessageType.UpdateFCMToken, (s, m) => s.Account.FcmToken = (string)m["Token"]);
            // The client's clock is not used: every time the server sends is its own.
            OnSignedIn(MessageType.UpdateLocalTime, (s, m) => { });
        }

        /// <summary>
        /// The configs the client reads (each an array, as ConfigManager keeps them), built from the state's starting
        /// values. Leagues are not sent, so the client keeps its own three, whose bets the state mirrors.
        /// </summary>
        private JObject LoadConfigReply()
        {
            var advChips = new JArray(_state.LeagueBets.Select(_ => (JToken)_state.FreeAdvChips));
            var configs = new JObject
            {
                { "FreeAdvChips", new JArray(new JObject { { "amount", _state.FreeAdvChips }, { "time", _state.FreeAdvChipsCooldown } }) },
                { "AdvChipsValues", advChips },
                { "BankruptChips", new JArray(new JObject { { "amount", _state.BankruptChips }, { "activations", _state.BankruptActivations } }) },
                { "AnalyzeGames", new JArray(0) },
                { "StoreProducts", new JArray(_state.StoreProducts.ToArray()) }
            };
            if (_state.IncreasePrize != null) configs["IncreasePrize"] = new JArray(_state.IncreasePrize);
            return new JObject { { "NeedToUpdate", false }, { "Configs", configs } };
        }

        private static JObject ParseInner(JObject message, string key)
        {
            try { return JObject.Parse((string)message[key] ?? string.Empty); }
            catch (JsonException) { return null; }
        }

        /// <summary>
        /// Device, Google or VK sign-in. Signed out, it signs in to the account bound to that device or user (making
        /// one if there is none); signed in, it binds the provider to the current account, or offers to switch when the
        /// provider belongs to another. Google and VK pass only with the token of the sign-in stand-ins' user.
        /// </summary>
        private void AuthByProvider(Session session, JObject message)
        {
            var provider = (string)message["provider"];
            var data = ParseInner(message, "data");
            if (data == null) { SendAuthError(session, "invalid_auth_data"); return; }
            string userId;
            Func<ServerAccount, string> binding;
            Action<ServerAccount> bind;
            switch (provider)
            {
                case LocalProvider:
                    userId = (string)data["fingerprint"];
                    binding = a => a.Fingerprint;
                    bind = a => a.Fingerprint = userId;
                    break;
                case GoogleProvider:
                case VkProvider:
                    var token = (string)data[provider == VkProvider ? "token" : "authCode"];
                    if (string.IsNullOrEmpty(token)) { SendAuthError(session, "invalid_auth_data"); return; }
                    if (LocalSignIn.Refuse || token != LocalSignIn.Token) { SendAuthError(session, "provider_error"); return; }
                    userId = LocalSignIn.Id;
                    if (provider == VkProvider) { binding = a => a.VkId; bind = a => a.VkId = userId; }
                    else { binding = a => a.GoogleId; bind = a => a.GoogleId = userId; }
                    break;
                default:
                    SendAuthError(session, "unknown_provider");
                    return;
            }
            if (string.IsNullOrEmpty(userId)) { SendAuthError(session, "invalid_auth_data"); return; }

            var bound = _state.FindAccount(a => binding(a) == userId);
            var current = session.Account;
            if (current != null)
            {
                if (bound == null || bound == current)
                {
                    bind(current);
                    session.Send(MessageType.BindProvider, new JObject { { "auth", Providers(current) } });
                }
                else
                {
                    session.Send(MessageType.SwitchAccount, new JObject { { "accounts", new JArray(SwitchInfo(current, true), SwitchInfo(bound, false)) } });
                }
                return;
            }

            bool isNew = bound == null;
            if (isNew)
            {
                bound = _state.CreateAccount(provider == LocalProvider ? null : LocalSignIn.Name);
                bind(bound);
            }
            SignInWithNewTokens(session, bound, !isNew);
        }

        private void SignInWithNewTokens(Session session, ServerAccount account, bool isAlreadyRegistered)
        {
            var tokens = _state.IssueTokens(account);
            session.Send(MessageType.ExtendedRegistration, new JObject
            {
                { "access", tokens.Access }, { "refresh", tokens.Refresh }, { "auth", Providers(account) }, { "isAlreadyRegistered", isAlreadyRegistered }
            });
            SignIn(session, account);
        }

        /// <summary>A new account for this device (taking the device from its old account when forced).</summary>
        private void NewAccount(Session session, JObject message)
        {
            var data = ParseInner(message, "data");
            var fingerprint = (string)data?["fingerprint"];
            if (string.IsNullOrEmpty(fingerprint)) { SendAuthError(session, "invalid_auth_data"); return; }
            var old = _state.FindAccount(a => a.Fingerprint == fingerprint);
            if (old != null && !(bool)(data["force"] ?? false)) { SendAuthError(session, "already_authorized"); return; }
            if (old != null) old.Fingerprint = null;
            if (session.Account != null) SignOut(session);
            var account = _state.CreateAccount();
            account.Fingerprint = fingerprint;
            SignInWithNewTokens(session, account, false);
        }

        /// <summary>The older device registration: the device's account, made with the given name when new.</summary>
        private void Register(Session session, JObject message)
        {
            var fingerprint = (string)message["Fingerprint"];
            if (string.IsNullOrEmpty(fingerprint)) { SendAuthError(session, "invalid_auth_data"); return; }
            var account = _state.FindAccount(a => a.Fingerprint == fingerprint);
            bool isAlreadyRegistered = account != null;
            if (account == null)
            {
                account = _state.CreateAccount((string)message["Login"]);
                account.Fingerprint = fingerprint;
            }
            var tokens = _state.IssueTokens(account);
            var reply = AccountInfo(account);
            reply.Remove("Id");
            reply.Remove("Name");
            reply["Access"] = tokens.Access;
            reply["Refresh"] = tokens.Refresh;
            reply["PlayerId"] = account.Id;
            if (account.Name != null) reply["Login"] = account.Name;
            reply["IsAlreadyRegistered"] = isAlreadyRegistered;
            session.Send(MessageType.ServerRegisteredClient, reply);
        }

        private void Authorize(Session session, JObject message)
        {
            string error;
            var account = _state.CheckAccess((string)message["Access"], out error);
            if (account == null) { session.SendError(error); return; }
            if (session.Account != null && session.Account != account) SignOut(session);
            SignIn(session, account);
        }

        private void RefreshToken(Session session, JObject message)
        {
            var account = _state.CheckRefresh((string)message["Refresh"]);
            if (account == null) { session.SendError(ErrorType.InvalidRefreshToken); return; }
            session.Send(MessageType.ServerRefreshedToken, new JObject { { "Access", _state.IssueAccess(account) } });
        }

        private void RemoveProvider(Session session, JObject message)
        {
            var account = session.Account;
            switch ((string)message["provider"])
            {
                case GoogleProvider: account.GoogleId = null; break;
                case VkProvider: account.VkId = null; break;
                case LocalProvider: account.Fingerprint = null; break;
                default: SendAuthError(session, "unknown_provider"); return;
            }
            session.Send(MessageType.BindProvider, new JObject { { "auth", Providers(account) } });
        }

        private void ChangeName(Session session, JObject message)
        {
            var name = ((string)message["Name"] ?? string.Empty).Trim();
            bool success = name.Length > 0;
            if (success) session.Account.Name = name;
            session.Send(MessageType.ChangeName, new JObject { { "success", success } });
        }

        /// <summary>Signs the session in; a session the account was signed in on before is closed.</summary>
        private void SignIn(Session session, ServerAccount account)
        {
            if (account.Session != null && account.Session != session)
            {
                var old = account.Session;
                old.Account = null;
                old.Close();
            }
            bool wasOnline = account.IsOnline;
            session.Account = account;
            account.Session = session;
            session.Send(MessageType.ServerAuthorizedClient, AccountInfo(account));
            if (!wasOnline) OnAccountOnline(account);
        }

        private void SignOut(Session session)
        {
            var account = session.Account;
            session.Account = null;
            if (account != null && account.Session == session)
            {
                account.Session = null;
                OnAccountOffline(account);
            }
        }

        private static void SendAuthError(Session session, string error)
        {
            session.Send(MessageType.AuthError, new JObject { { "error", error } });
        }

        private static JObject Providers(ServerAccount account)
        {
            return new JObject { { LocalProvider, account.Fingerprint != null }, { GoogleProvider, account.GoogleId != null }, { VkProvider, account.VkId != null } };
        }

        private JObject SwitchInfo(ServerAccount account, bool isCurrent)
        {
            var tokens = _state.IssueTokens(account);
            var info = new JObject
            {
                { "playerId", account.Id }, { "refcode", account.ReferralCode }, { "avatars", new JObject() }, { "totalGames", account.Games },
                { "chips", account.Chips }, { "league", LeagueName(_state.LeagueIndex(account.Chips)) }, { "current", isCurrent },
                { "authData", new JObject { { "access", tokens.Access }, { "refresh", tokens.Refresh }, { "isAlreadyRegistered", true }, { "auth", Providers(account) } } }
            };
            if (account.Name != null) info["name"] = account.Name;
            return info;
        }

        private static string LeagueName(int index) { return "league_" + (index + 1); }

        private static JObject Statistics(ServerAccount account)
        {
            return new JObject { { "games", account.Games }, { "wins", account.Wins }, { "loses", account.Loses }, { "moneyWin", account.MoneyWin } };
        }

        /// <summary>The AuthorizationCompleted message: the account as the client keeps it after signing in.</summary>
        private JObject AccountInfo(ServerAccount account)
        {
            var now = GameServerState.Now;
            var today = DateTime.UtcNow.Date;
            var info = new JObject
            {
                { "Id", account.Id },
                { "Chips", account.Chips },
                { "IsBonusActive", account.LastBonusDate < today },
                { "BonusDay", NextBonusDay(account) },
                { "DailyEndDays", DateTime.DaysInMonth(today.Year, today.Month) - today.Day },
                { "CurrentServerTime", now },
                { "Avatars", new JObject() },
                { "IsDoublePurchaseUsed", account.Purchases.Count > 0 },
                { "UseExtendedLogs", false },
                { "BunkruptChipsActivations", account.BankruptActivations },
                { "LastFreeAdvChipsActivationTime", account.LastFreeAdvChipsTime },
                { "IsPrizeIncreased", account.IsPrizeIncreased },
                { "NextPrizeIncreaseActivationTime", account.NextPrizeIncreaseTime },
                { "LadderLeagueIndex", _state.LeagueIndex(account.Chips) },
                { "LadderRank", LadderRank(account) },
                { "SelectedItems", SelectedItems(account) },
                { "IsUnopenedChests", account.Chests.Any(c => !c.IsOpened) },
                { "Referral", Referral(account) },
                { "IsTutorialCompleted", account.IsTutorialCompleted },
                { "AdvViewsWithoutTimeout", IsFreeAdvChipsReady(account, now) ? 1 : 0 },
                { "Statistics", Statistics(account) },
                { "auth", Providers(account) }
            };
            if (account.Name != null) info["Name"] = account.Name;
            if (account.Room != null)
            {
                info["RoomId"] = account.Room.Id;
                if (account.Room.Table != null) info["GameId"] = account.Room.Table.GameId;
            }
            return info;
        }

        private static JObject SelectedItems(ServerAccount account)
        {
            var items = new JObject();
            if (account.Hat != null) items["hat"] = account.Hat;
            return items;
        }

        private JObject Referral(ServerAccount account)
        {
            var referral = new JObject { { "code", account.ReferralCode }, { "slaves", account.Referrals.Count } };
            if (account.ReferralMaster != null) referral["master"] = account.ReferralMaster;
            return referral;
        }

        private static int NextBonusDay(ServerAccount account)
        {
            var today = DateTime.UtcNow.Date;
            if (account.LastBonusDate == today) return account.BonusDay;
            return account.LastBonusDate == today.AddDays(-1) ? account.BonusDay + 1 : 1;
        }

        /// <summary>
        /// Runs a notice (a request sent through the client's NoticeManager, carrying NoticeId) once per id, then
        /// answers NoticeProcessed with that id; a notice sent again is only answered.
        /// </summary>
        private void Notice(Session session, JObject message, Action action)
        {
            var id = (string)message["NoticeId"];
            if (id == null || session.Account.ProcessedNotices.Add(id)) action();
            if (id != null) session.Send(MessageType.NoticeProcessed, new JObject { { "Id", id } });
        }
    }
}
