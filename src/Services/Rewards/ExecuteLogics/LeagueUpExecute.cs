/*
 * Registered under the key "leagueUp"; Execute reads its value as a boolean.
 */
using Assets.Multiplayer.Service;
using Newtonsoft.Json.Linq;
using Services.Rewards.ExecuteLogics.Interfaces;

namespace Services.Rewards.ExecuteLogics
{
    public class LeagueUpExecute : IExecuteLogic
    {
        /// <summary>
        /// This is the key ExecuteLogicBindMap uses.
        /// </summary>
        public string Name => "leagueUp";

        public void Execute(JToken value)
        {
            if (value.ToBool())
            {
            }
        }
    }
}
