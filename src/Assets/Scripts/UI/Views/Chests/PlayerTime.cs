namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// A player's remaining turn time as the server counts it.
    /// </summary>
    public class PlayerTime
    {
        public PlayerTime(string playerId, int time)
        {
            PlayerId = playerId;
            Time = time;
        }

        public string PlayerId { get; private set; }
        public int Time { get; private set; }
    }
}
