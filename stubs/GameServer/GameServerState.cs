// Stand-in for the game server: its in-memory state (accounts, tokens, rooms) and the plain starting values it hands out.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    /// <summary>
    /// Everything the server stand-in knows; nothing is kept on disk. The values under "Plain starting values" are
    /// the only amounts it invents; a test may change any of them before or between requests (under
    /// <see cref="GameServer.Sync"/> while clients are connected).
    /// </summary>
    public sealed class GameServerState
    {
        // Plain starting values.
        public long StartChips { get; set; } = 1000;
        public long TutorialChips { get; set; } = 1000;
        public long DailyBonusChips { get; set; } = 100;
        public long FreeAdvChips { get; set; } = 100;
        public long FreeAdvChipsCooldown { get; set; } = 3600000;
        public long BankruptChips { get; set; } = 500;
        public int BankruptActivations { get; set; } = 3;
        /// <summary>The leagues' bets, lowest first: the client's own leagues when the server sends none.</summary>
        public int[] LeagueBets { get; set; } = { 50, 100, 300 };
        /// <summary>The store's product ids the configs name (StoreProducts); none unless set.</summary>
        public List<string> StoreProducts { get; } = new List<string>();
        public TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromHours(1);
        /// <summary>True: the accounts it creates have the tutorial still to do; false: they count it done (a player past it).</summary>
        public bool TutorialForNewAccounts { get; set; }

        private int _lastId = 100000;
        private readonly Dictionary<string, ServerToken> _accessTokens = new Dictionary<string, ServerToken>();
        private readonly Dictionary<string, ServerToken> _refreshTokens = new Dictionary<string, ServerToken>();

        public Dictionary<string, ServerAccount> Accounts { get; } = new Dictionary<string, ServerAccount>();
        public List<ServerRoom> Rooms { get; } = new List<ServerRoom>();
        /// <summary>Chats between two players, by chat id.</summary>
        public Dictionary<string, ServerChat> Chats { get; } = new Dictionary<string, ServerChat>();

        /// <summary>Server time as the client reads it: Unix milliseconds.</summary>
        public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

        internal string NextId() { return (++_lastId).ToString(); }

        public ServerAccount CreateAccount(string name = null)
        {
            var account = new ServerAccount(NextId()) { Name = name, Chips = StartChips, IsTutorialCompleted = !TutorialForNewAccounts };
            account.ReferralCode = "R" + account.Id;
            Accounts.Add(account.Id, account);
            return account;
        }

        public ServerAccount FindAccount(Func<ServerAccount, bool> match) { return Accounts.Values.FirstOrDefault(match); }

        /// <summary>A new access/refresh pair for the account; earlier pairs stay valid until they expire.</summary>
        public ServerTokens IssueTokens(ServerAccount account)
        {
            var refresh = Guid.NewGuid().ToString("N");
            _refreshTokens[refresh] = new ServerToken(account.Id, DateTime.MaxValue);
            return new ServerTokens(IssueAccess(account), refresh);
        }

        public string IssueAccess(ServerAccount account)
        {
            var access = Guid.NewGuid().ToString("N");
            _accessTokens[access] = new ServerToken(account.Id, DateTime.UtcNow + AccessTokenLifetime);
            return access;
        }

        /// <summary>The account of an access token, or the ErrorType code the client handles: unknown or expired token, or account gone.</summary>
        internal ServerAccount CheckAccess(string access, out string error)
        {
            ServerToken token;
            error = null;
            if (string.IsNullOrEmpty(access) || !_accessTokens.TryGetValue(access, out token)) { error = Assets.Multiplayer.ErrorType.InvalidAccessToken; return null; }
            if (DateTime.UtcNow >= token.Expires) { error = Assets.Multiplayer.ErrorType.ExpiredAccessToken; return null; }
            ServerAccount account;
            if (!Accounts.TryGetValue(token.AccountId, out account)) { error = Assets.Multiplayer.ErrorType.UserNotExist; return null; }
            return account;
        }

        internal ServerAccount CheckRefresh(string refresh)
        {
            ServerToken token;
            ServerAccount account;
            return !string.IsNullOrEmpty(refresh) && _refreshTokens.TryGetValue(refresh, out token) && Accounts.TryGetValue(token.AccountId, out account) ? account : null;
        }

        /// <summary>Makes every access token issued so far expired, as if its lifetime had passed.</summary>
        public void ExpireAccessTokens()
        {
            foreach (var key in _accessTokens.Keys.ToList()) _accessTokens[key] = new ServerToken(_accessTokens[key].AccountId, DateTime.UtcNow);
        }

        /// <summary>The index of the highest league whose bet the chips cover (0 when none is covered).</summary>
        public int LeagueIndex(long chips)
        {
            int index = 0;
            for (int i = 0; i < LeagueBets.Length; i++) if (chips >= LeagueBets[i]) index = i;
            return index;
        }

        internal Action StopTablesHandler;
        internal void StopTables() { StopTablesHandler?.Invoke(); }
    }

    public sealed class ServerToken
    {
        public ServerToken(string accountId, DateTime expires) { AccountId = accountId; Expires = expires; }
        public string AccountId { get; }
        public DateTime Expires { get; }
    }

    public sealed class ServerTokens
    {
        public ServerTokens(string access, string refresh) { Access = access; Refresh = refresh; }
        public string Access { get; }
        public string Refresh { get; }
    }

    /// <summary>One player's account.</summary>
    public sealed class ServerAccount
    {
        public ServerAccount(string id) { Id = id; }

        public string Id { get; }
        /// <summary>Null until the player names himself (the client then shows its default name).</summary>
        public string Name { get; set; }
        public long Chips { get; set; }

        // Sign-in bindings: the device fingerprint (local), and the ids of the sign-in stand-ins' users.
        public string Fingerprint { get; set; }
        public string GoogleId { get; set; }
        public string VkId { get; set; }

        public bool IsTutorialCompleted { get; set; }
        public bool IsTutorialChipsGiven { get; set; }
        public int Games { get; set; }
        public int Wins { get; set; }
        public int Loses { get; set; }
        public long MoneyWin { get; set; }

        /// <summary>The day (UTC date) and streak number of the last daily bonus taken.</summary>
        public DateTime LastBonusDate { get; set; }
        public int BonusDay { get; set; }
        public int BankruptActivations { get; set; }
        public long LastFreeAdvChipsTime { get; set; }
        public string DefaultAvatarId { get; set; }
        public string Hat { get; set; }
        public string ReferralCode { get; set; }
        public string ReferralMaster { get; set; }
        public List<string> Referrals { get; } = new List<string>();
        public string FcmToken { get; set; }
        public string Idfa { get; set; }
        public JToken DeviceInfo { get; set; }

        /// <summary>Ids of the notices already carried out, so a resent notice is answered without being done twice.</summary>
        public HashSet<string> ProcessedNotices { get; } = new HashSet<string>();
        /// <summary>Purchases already credited, by store transaction id.</summary>
        public HashSet<string> Purchases { get; } = new HashSet<string>();

        /// <summary>The social mutation id: changes whenever the player's friends, invites or chats change.</summary>
        public int Mid { get; set; }
        public List<string> Friends { get; } = new List<string>();
        public List<string> InvitesIn { get; } = new List<string>();
        public List<string> InvitesOut { get; } = new List<string>();
        public List<string> Blacklist { get; } = new List<string>();
        /// <summary>Reports this player made, by reported player id: name and/or avatar.</summary>
        public Dictionary<string, Tuple<bool, bool>> Reports { get; } = new Dictionary<string, Tuple<bool, bool>>();
        public List<Tuple<string, string>> InvitedProviderIds { get; } = new List<Tuple<string, string>>();
        public List<ServerNotification> Notifications { get; } = new List<ServerNotification>();
        public List<ServerChest> Chests { get; } = new List<ServerChest>();

        /// <summary>The room the player sits in, or null.</summary>
        public ServerRoom Room { get; set; }

        /// <summary>The connection the player is signed in on, or null while offline.</summary>
        internal GameServer.Session Session { get; set; }

        public bool IsOnline { get { return Session != null; } }
    }

    public sealed class ServerNotification
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public long Created { get; set; }
        public JToken Data { get; set; }
    }

    public sealed class ServerChat
    {
        public string Id { get; set; }
        public string[] Users { get; set; }
        public List<ServerChatMessage> Messages { get; } = new List<ServerChatMessage>();
        /// <summary>Players who cleared the chat for themselves.</summary>
        public HashSet<string> HiddenFor { get; } = new HashSet<string>();
    }

    public sealed class ServerChatMessage
    {
        public string Id { get; set; }
        public string From { get; set; }
        public long Time { get; set; }
        public string Text { get; set; }
        /// <summary>True once the other player has marked it read.</summary>
        public bool IsRead { get; set; }
    }

    public sealed class ServerChest
    {
        public string Id { get; set; }
        public string Alias { get; set; }
        public bool IsOpened { get; set; }
    }
}
