/*
 * Returns already-resolved promises. DistributePrizes and CalculatePrize hand back the player data
 * they were given, unchanged, and ImproveStatisticsAsync yields true. The bet, deuce, leaver and
 * no-prize arguments change no result. A continuation chained with then on any of these runs at
 * once.
 */
using System.Collections.Generic;
using haxe.lang;

namespace logic
{
    public class EndGameHandler
    {
        public EndGameHandler()
        {
        }

        public Promise<List<model.FinishedPlayerInfo>> DistributePrizes(List<model.FinishedPlayerInfo> finishedPlayers,
            List<model.FinishedPlayerInfo> disconnectiedPlayers, int bet, bool isDeuce, bool isNoPrizeCalculation)
        {
            return Promise<List<model.FinishedPlayerInfo>>.resolve(finishedPlayers);
        }

        public Promise<bool> ImproveStatisticsAsync(List<model.FinishedPlayerInfo> playersInfo,
            Null<bool> isNoPrizeCalculation)
        {
            return Promise<bool>.resolve(true);
        }

        public Promise<model.FinishedPlayerInfo> CalculatePrize(model.FinishedPlayerInfo finishedPlayer, int bet,
            bool isDeuce, int playersCount, bool haveLeaver, Null<bool> isNoPrizeCalculation)
        {
            return Promise<model.FinishedPlayerInfo>.resolve(finishedPlayer);
        }
    }
}
