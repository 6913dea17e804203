namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Used for notifications that carry only the event source and no payload.
    /// </summary>
    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    /// <summary>
    /// Message delegate. No id and no retry value provided.
    /// </summary>
    /// <param name="eventSource">The event source that caused this event to be called.</param>
    /// <param name="message">The new message.</param>
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Event delegate. 'event' field was not an empty string.
    /// </summary>
    /// <param name="eventSource">The event source that caused this event to be called.</param>
    /// <param name="message">The new message.</param>
    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Retry callback. Called when a connection closed and before the retryTime wait starts.
    /// </summary>
    /// <param name="eventSource">The event source that caused this event to be called.</param>
    /// <returns>
    /// Returns true if we should retry to connect, false otherwise. Default value: true.
    /// </returns>
    public delegate bool OnRetryDelegate(EventSource eventSource);

    /// <summary>
    /// New state callback.
    /// </summary>
    /// <param name="eventSource">The event source that caused this event to be called.</param>
    /// <param name="oldState">Previous state of the EventSource.</param>
    /// <param name="newState">New state of the EventSource.</param>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    /// <summary>
    /// The error arrives as a string rather than an exception, so no stack trace is available.
    /// </summary>
    public delegate void OnErrorDelegate(EventSource eventSource, string error);

    /// <summary>
    /// Current state of the event source.
    /// </summary>
    public enum States
    {
        /// <summary>
        /// Just created, not yet connected.
        /// </summary>
        Initial,

        /// <summary>
        /// Trying to connect.
        /// </summary>
        Connecting,

        /// <summary>
        /// Sucessfully connected.
        /// </summary>
        Open,

        /// <summary>
        /// Want to reconnect because the server closed or broke the connection.
        /// </summary>
        Retrying,

        /// <summary>
        /// Closing the connection. It will be removed from the manager even if not sent the close packet yet.
        /// </summary>
        Closing,

        /// <summary>
        /// Connection closed.
        /// </summary>
        Closed
    }
}
