namespace BestHTTP.SocketIO
{
    /// <summary>
    /// The first four values follow engine.io's numeric error codes 0 to 3, so their order must be
    /// kept.
    /// </summary>
    public enum SocketIOErrors
    {
        /// <summary>
        /// Transport not known.
        /// </summary>
        UnknownTransport,

        /// <summary>
        /// Session ID unknown.
        /// </summary>
        UnknownSid,

        /// <summary>
        /// Bad Handshake Method.
        /// </summary>
        BadHandshakeMethod,

        /// <summary>
        /// Bad request.
        /// </summary>
        BadRequest,

        /// <summary>
        /// Internal server error.
        /// </summary>
        Internal,

        /// <summary>
        /// Errors thrown by event handlers.
        /// </summary>
        User,

        /// <summary>
        /// Custom errors thrown by the client / general connection errors.
        /// </summary>
        Custom
    }
}
