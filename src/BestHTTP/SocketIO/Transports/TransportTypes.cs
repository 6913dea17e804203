namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Available transport types.
    /// </summary>
    public enum TransportTypes
    { 
        /// <summary>
        /// Polling is 0. Socket.IO typically opens over polling and then upgrades to WebSocket.
        /// </summary>
        Polling, 
        WebSocket 
    }
}
