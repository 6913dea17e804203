using System;
using System.Collections.Generic;
using Services.Ladder;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// The ladder standings from GetLadderLeaderboard. State is never null: without results it has
    /// no groups, and without nextTime its end time is 0.
    /// </summary>
    public class LadderStateEventArds : EventArgs
    {
        public LadderStateEventArds(Dictionary<string, object> data)
        {
            Success = data.ContainsKey("success") && (bool)data["success"];
            LeagueIndex = data.ContainsKey("LadderLeagueIndex") ? (int)data["LadderLeagueIndex"] : 0;
            var groups = data.ContainsKey("results") ? (UsersGroup[])data["results"] : new UsersGroup[0];
            State = new LadderState(data.ContainsKey("nextTime") ? (double)data["nextTime"] : 0, groups);
        }

        public bool Success { get; private set; }
        public int LeagueIndex { get; private set; }
        public LadderState State { get; private set; }
    }
}
