// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): Socket.IO connection options.
using System;
using BestHTTP.SocketIO.Transports;

namespace BestHTTP.SocketIO
{
    public sealed class SocketOptions
    {
        /// <summary>With true the manager opens as soon as it is made; with false the caller calls Open.</summary>
        public bool AutoConnect { get; set; } = true;

        /// <summary>The transport to connect with; this stand-in speaks Socket.IO over WebSocket only.</summary>
        public TransportTypes ConnectWith { get; set; } = TransportTypes.WebSocket;

        /// <summary>How long a connection attempt may take before it counts as failed and a reconnect is planned.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
    }
}
