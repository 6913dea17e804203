namespace BestHTTP.SignalR
{
    /// <summary>
    /// Called when the connection data changed, so the connection state is machine needs to handle it.
    /// </summary>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    /// <summary>
    /// Fired if the connection is closing down.
    /// </summary>
    public delegate void OnClosedDelegate(Connection connection);

    /// <summary>
    /// An error event delegate.
    /// </summary>
    public delegate void OnErrorDelegate(Connection connection, string error);

    /// <summary>
    /// Receives the connection as its only argument, so the handler can read the connection's state
    /// or send through it.
    /// </summary>
    public delegate void OnConnectedDelegate(Connection connection);

    /// <summary>
    /// Delegates used for non-hub messages.
    /// </summary>
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    /// <summary>
    /// Called before a request send to modify its parameters.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
