using System;
using System.Collections.Generic;
using User = Assets.Scripts.Leagues.LeagueModel.User;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// The leaderboard of the league with this bet and the player's rank in it. Missing values
    /// give bet 0, rank 0 and no users.
    /// </summary>
    public class GetLeaderboardEventArg : EventArgs
    {
        public GetLeaderboardEventArg(Dictionary<string, object> data)
        {
            Bet = data.ContainsKey("Bet") ? (int)data["Bet"] : 0;
            Rank = data.ContainsKey("Rank") ? (int)data["Rank"] : 0;
            Users = data.ContainsKey("List") ? (User[])data["List"] : new User[0];
        }

        public int Bet { get; private set; }
        public int Rank { get; private set; }
        public User[] Users { get; private set; }
    }
}
