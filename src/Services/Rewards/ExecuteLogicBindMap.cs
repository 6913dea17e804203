/*
 * Fills a dictionary of reward handlers, each registered under its own Name, so a reward key can
 * be looked up to its execute logic.
 */
using Services.Rewards.ExecuteLogics;
using Services.Rewards.ExecuteLogics.Interfaces;
using System.Collections.Generic;

namespace Services.Rewards
{
    public static class ExecuteLogicBindMap
    {
        public static void Bind(Dictionary<string, IExecuteLogic> executeLogics)
        {
            executeLogics.BindLogic(new ChipsExecuteLogic());
            executeLogics.BindLogic(new LeagueUpExecute());
            executeLogics.BindLogic(new LeagueDownExecute());
        }

        private static void BindLogic(this Dictionary<string, IExecuteLogic> dic, IExecuteLogic logic)
        {
            // Dictionary.Add throws on a repeated key, so every Name must be unique and Bind must
            // not run twice on the same dictionary.
            dic.Add(logic.Name, logic);
        }
    }
}
