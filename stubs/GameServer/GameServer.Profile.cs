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
        /// chips he won and his rank in his league's group (as GetLadderLeaderboard ranks it), and his reward
        /// (<see cref="SeasonReward"/>); the players online are sent their notifications at once.
        /// </summary>
        public static void EndLadderSeason()
        {
            var server = _running;
            if (server == null) return;
            lock (server._state) server.EndSeason();
        }

        /// <summary>
        /// A league group's season reward, as the client's RewardObject reads it: chips and a chest (by its alias) for every
        /// place, more for the first, who also moves up a league.
        /// </summary>
        private static JObject SeasonReward(bool first)
        {
            return new JObject
            {
                { "chips", first ? 1000 : 200 }, { "leagueUp", first },
                { "chests", new JArray(new JObject { { "alias", first ? "golden" : "wooden" }, { "amount", 1 } }) }
            };
        }

        /// <summary>A ladder group's reward as GetLadderLeaderboard lists it: its places' season reward, with both league moves' flags (it moves no one down).</summary>
        private static JObject GroupReward()
        {
            var reward = SeasonReward(false);
            reward["leagueDown"] = false;
            return reward;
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
                    { "reward", SeasonReward(rank == 1) }
                });
            }
        }
    }
}
