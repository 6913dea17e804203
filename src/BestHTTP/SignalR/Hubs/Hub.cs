namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Called when the result of a method call message received from the server.
    /// </summary>
    /// <param name="hub">The Hub instance that sent the method call.</param>
    /// <param name="originalMessage">The original ClientMessage that invoked the call.</param>
    /// <param name="argument">Whatever the server send as return value. It's usually a JSon object.</param>
    public delegate void OnMethodResultDelegate(Hub hub, Messages.ClientMessage originalMessage, Messages.ResultMessage result);

    /// <summary>
    /// Called when a method called has progress to report.
    /// </summary>
    public delegate void OnMethodProgressDelegate(Hub hub, Messages.ClientMessage originialMessage, Messages.ProgressMessage progress);

    /// <summary>
    /// Called when the call fails on the server.
    /// </summary>
    public delegate void OnMethodFailedDelegate(Hub hub, Messages.ClientMessage originalMessage, Messages.FailureMessage error);

    /// <summary>
    /// Called when the server wants to call one of our own methods.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
}
