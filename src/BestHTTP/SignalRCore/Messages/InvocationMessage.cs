namespace BestHTTP.SignalRCore.Messages
{
    /// <summary>
    /// Structure to represent a member invocation message.
    /// </summary>
    public struct InvocationMessage
    {
        /// <summary>
        /// The fields are public and lower case. invocationId is a string here, whereas SignalR
        /// uses a ulong InvocationId.
        /// </summary>
        public MessageTypes type;
        public string invocationId;
        public bool nonblocking;
        public string target;
        public object[] arguments;
    }
}
