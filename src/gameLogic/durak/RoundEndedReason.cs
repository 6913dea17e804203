/*
 * Reason strings that EndRoundAsync and SetupTableForNewRound compare against to choose how a
 * round ends.
 */
namespace gameLogic.durak
{
    public sealed class RoundEndedReason
    {
        public static readonly string DefenderTakesAll = "defenderTakesAll";
        public static readonly string DefenderBeatOffAllCards = "defenderBeatOffAllCards";
        public static readonly string DefenderTransferCards = "defenderTransferCards";
    }
}
