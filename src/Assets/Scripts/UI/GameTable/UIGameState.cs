/*
 * Table UI phases from reset through waiting and start to game and result.
 */
namespace Assets.Scripts.UI.GameTable
{
    public enum UIGameState
    {
        Reset,
        WaitingOtherPlayers,
        WaitingReadyPlayers,
        StartGame,
        Game,
        Result
    }
}
