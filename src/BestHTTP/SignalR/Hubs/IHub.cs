namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Essential members of a hub used by the connection.
    /// </summary>
    public interface IHub
    {
        Connection Connection { get; set; }

        bool Call(Messages.ClientMessage msg);
        /// <summary>
        /// Lets the connection route a reply to the hub that sent the message with that id.
        /// </summary>
        bool HasSentMessageId(ulong id);
        void Close();
        void OnMethod(Messages.MethodCallMessage msg);
        void OnMessage(Messages.IServerMessage msg);
    }
}
