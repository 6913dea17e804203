namespace BestHTTP.SignalR.Transports
{
    /// <summary>
    /// An event callback delegate. Called when the state of the transport changes.
    /// </summary>
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
