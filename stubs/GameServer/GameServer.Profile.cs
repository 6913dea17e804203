// Stand-in for the game server: the ladder season's end, which hands each player the result of his league group as a "LadderReward" notification.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed partial class GameServer
    {
        /// <summary>The notification type of a ladder season's result (the client's LadderNotification.Key).</summary>
        public const string LadderRewardNotification = "LadderReward";

        /// <summary>
        /// Ends the running server's ladder season: each player gets a "LadderReward" notification with his league, the
        /// chips he won and his rank in his league's group (as GetLadderLeaderboard ranks it), with "leagueUp" set when
        /// he ranks first; the players online are sent their notifications at once.
        /// </summary>
        public static void EndLadderSeason()
        {
            var server = _running;
            if (server == null) return;
            lock (server._state) server.EndSeason();
        }

        private void EndSeason()
        {
            foreach (var account in _state.Accounts.Values.ToList())
            {
                var league = _state.LeagueIndex(account.Chips);
                int rank = 1 + _state.Accounts.Values.Count(a => _state.LeagueIndex(a.Chips) == league &&
                                                                 (a.MoneyWin > account.MoneyWin || a.MoneyWin == account.MoneyWin && string.CompareOrdinal(a.Id, account.Id) < 0));
                Notify(account, LadderRewardNotification, new JObject
                {
                    { "league", LeagueName(league) }, { "score", account.MoneyWin }, { "rank", rank },
                    { "reward", rank == 1 ? new JObject { { "leagueUp", true } } : new JObject() }
                });
            }
        }
    }
}
