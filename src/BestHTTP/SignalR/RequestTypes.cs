namespace BestHTTP.SignalR
{
    /// <summary>
    /// List of every supported request in the protocol.
    /// </summary>
    public enum RequestTypes
    {
        /// <summary>
        /// Each value names one SignalR request. Negotiate is the first request a connection makes.
        /// </summary>
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,

        /// <summary>
        /// Not implemented
        /// </summary>
        Abort,

        /// <summary>
        /// Not implemented
        /// </summary>
        Ping
    }
}
