namespace BestHTTP.SignalR
{
    /// <summary>
    /// Every connection has a protocol version. If none set, then the Protocol_2_1 will be used.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        /// <summary>
        /// The original version.
        /// 
        /// Supported features and differences:
        ///  - Persistent connection
        ///  - Hubs
        ///  - Multiple hubs per connection
        ///  - "Main" and "log" fields in the packet
        /// </summary>
        Protocol_2_0,

        /// <summary>
        /// Second version. Packet format is more streamlined and consistent.
        /// 
        /// Supported features and differences:
        ///  - All items in "M" is an IServerMessage. Instead of the previous one-for-all Message type.
        /// </summary>
        Protocol_2_1,

        /// <summary>
        /// Third and latest protocol version.
        /// 
        /// Supported features and differences:
        ///  - It will be only used if the server can send and understand protocol version 2.
        /// </summary>
        Protocol_2_2,
    }
}
