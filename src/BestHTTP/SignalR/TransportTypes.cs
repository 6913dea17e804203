namespace BestHTTP.SignalR
{
    /// <summary>
    /// Transport types are available through the public REST API.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// WebSocket is 0, the value of a TransportTypes field that was never assigned.
        /// </summary>
        WebSocket,

        ServerSentEvents,

        LongPoll
    }
}
