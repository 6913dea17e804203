namespace Assets.Multiplayer.ConnectionTest
{
    /// <summary>
    /// One ping: how it ended and the round trip in seconds (the timeout when there was no answer).
    /// </summary>
    public class ConnectionTestResult
    {
        public ConnectionTestResult(float ping, ConnectionTestStatus status)
        {
            Ping = ping;
            Status = status;
        }

        public float Ping { get; private set; }
        public ConnectionTestStatus Status { get; private set; }
    }
}
