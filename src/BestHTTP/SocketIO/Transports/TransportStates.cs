namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Represents the available transport states.
    /// </summary>
    public enum TransportStates
    {
        /// <summary>
        /// Connecting is 0, so a transport state that was never set reads as Connecting.
        /// </summary>
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
