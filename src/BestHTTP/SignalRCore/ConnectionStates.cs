namespace BestHTTP.SignalRCore
{
    /// <summary>
    /// Possible states of a hub connection.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connected,
        /// <summary>
        /// CloseInitiated marks a close that has been requested, distinct from the final Closed
        /// state.
        /// </summary>
        CloseInitiated,
        Closed
    }
}
