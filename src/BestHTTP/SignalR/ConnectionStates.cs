namespace BestHTTP.SignalR
{
    /// <summary>
    /// List of supported connection states.
    /// </summary>
    public enum ConnectionStates
    {
        /// <summary>
        /// Initial is 0: the connection object exists but nothing has been sent yet.
        /// </summary>
        Initial,

        /// <summary>
        /// The client is authenticating.
        /// </summary>
        Authenticating,

        /// <summary>
        /// The client sends a negotiate request and parsing the response.
        /// </summary>
        Negotiating,

        /// <summary>
        /// The client sends a connect request as a last step before it can start the communication.
        /// </summary>
        Connecting,

        /// <summary>
        /// Full-duplex communication starts. The connection switches to this state when the server confirmed the client's connect request.
        /// </summary>
        Connected,

        /// <summary>
        /// Entered after an established link is lost, while the client tries to restore it.
        /// </summary>
        Reconnecting,

        /// <summary>
        /// The connection closed, and no futher communication happening.
        /// </summary>
        Closed
    }
}
