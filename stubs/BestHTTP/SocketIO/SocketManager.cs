// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the Socket.IO manager, over System.Net.WebSockets (Engine.IO 3, Socket.IO 2).
using System;
using System.Collections.Generic;
using BestHTTP.Extensions;
using BestHTTP.SocketIO.Transports;
using Newtonsoft.Json.Linq;

namespace BestHTTP.SocketIO
{
    /// <summary>
    /// Holds one Engine.IO connection to the server, made over WebSocket at Uri + "?EIO=3&amp;transport=websocket"
    /// (the Uri names the Socket.IO endpoint, e.g. http://127.0.0.1:3000/socket.io/). It answers the handshake, pings
    /// the server every pingInterval and counts the connection lost when no pong comes within pingTimeout; a lost
    /// or timed-out connection is reported ("error" when there was an error, "disconnect" when the socket was
    /// connected) and reopened after a wait that grows by a second per attempt up to five, announced by
    /// "reconnect_attempt" and "reconnecting" (with the attempt number) and, once the handshake is done, "reconnect".
    /// All of it runs on the main thread.
    /// </summary>
    public sealed class SocketManager : IHeartbeat
    {
        public enum States { Initial, Opening, Open, Paused, Reconnecting, Closed }

        /// <summary>
        /// Fixed here, whereas BestHTTP takes the reconnection delay and its cap from SocketOptions
        /// (ReconnectionDelay, ReconnectionDelayMax). This stub adds no random spread: after the
        /// first loss it waits 1 s, after the third 3 s, and from the fifth on 5 s.
        /// </summary>
        private static readonly TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(1), ReconnectionDelayMax = TimeSpan.FromSeconds(5);

        private WebSocket.WebSocket _transport;
        private bool _handshakeDone;
        private DateTime _transportOpenedAt, _pingSentAt, _reconnectAt;
        private bool _waitingPong;
        private TimeSpan _pingInterval = TimeSpan.FromSeconds(25), _pingTimeout = TimeSpan.FromSeconds(60);
        private Packet _waitingAttachments;

        public SocketManager(Uri uri) : this(uri, new SocketOptions()) { }

        public SocketManager(Uri uri, SocketOptions options)
        {
            Uri = uri;
            Options = options ?? new SocketOptions();
            State = States.Initial;
            Socket = new Socket("/", this);
            if (Options.AutoConnect) Open();
        }

        public Uri Uri { get; private set; }
        public SocketOptions Options { get; private set; }
        public States State { get; private set; }

        /// <summary>The socket of the root namespace "/".</summary>
        public Socket Socket { get; private set; }

        /// <summary>The session id the server gave in its handshake.</summary>
        public string Handshake { get; private set; }

        public int ReconnectAttempts { get; private set; }
        public DateTime LastResponse { get; private set; }
        public DateTime LastPing { get; private set; }
        public DateTime LastPong { get; private set; }

        public void Open()
        {
            if (State != States.Initial && State != States.Closed) return;
            // BestHTTP can also connect with long polling. This stub throws for any transport but
            // WebSocket.
            if (Options.ConnectWith != TransportTypes.WebSocket)
                throw new NotSupportedException("This Socket.IO client connects over WebSocket only.");
            State = States.Opening;
            ReconnectAttempts = 0;
            HTTPUpdateDelegator.Subscribe(this);
            StartTransport();
        }

        /// <summary>Leaves the namespace, closes the connection and runs the "disconnect" handlers of a connected socket at once; nothing is reopened.</summary>
        public void Close()
        {
            if (State == States.Closed) return;
            if (Socket.IsOpen && _transport != null)
                _transport.Send(new Packet(TransportEventTypes.Message, SocketIOEventTypes.Disconnect, Socket.Namespace, string.Empty).Encode());
            State = States.Closed;
            HTTPUpdateDelegator.Unsubscribe(this);
            DropTransport();
            Socket.ClearOffline();
            Socket.OnDisconnected(null);
        }

        internal void Send(Packet packet, List<byte[]> attachments)
        {
            if (_transport == null) return;
            _transport.Send(packet.Encode());
            // Engine.IO 3 sends each attachment in a binary frame led by the message type byte.
            foreach (var attachment in attachments ?? new List<byte[]>())
            {
                var frame = new byte[attachment.Length + 1];
                frame[0] = (byte)TransportEventTypes.Message;
                Buffer.BlockCopy(attachment, 0, frame, 1, attachment.Length);
                _transport.Send(frame);
            }
        }

        void IHeartbeat.OnHeartbeatUpdate(TimeSpan dif)
        {
            var now = DateTime.UtcNow;
            if (_transport == null)
            {
                if (State != States.Reconnecting || now < _reconnectAt) return;
                ReconnectAttempts++;
                Socket.Emit("reconnect_attempt", null, ReconnectAttempts);
                Socket.Emit("reconnecting", null, ReconnectAttempts);
                if (State == States.Reconnecting && _transport == null) StartTransport();
            }
            else if (!_handshakeDone)
            {
                if (now - _transportOpenedAt > Options.Timeout) Lost("Connection timed out");
            }
            else if (_waitingPong)
            {
                if (now - _pingSentAt > _pingTimeout) Lost("Ping timeout");
            }
            else if (now - _pingSentAt >= _pingInterval)
            {
                _transport.Send(((int)TransportEventTypes.Ping).ToString());
                _pingSentAt = now;
                _waitingPong = true;
                LastPing = DateTime.Now;
            }
        }

        private void StartTransport()
        {
            var uri = new UriBuilder(Uri);
            uri.Scheme = Uri.Scheme == "https" || Uri.Scheme == "wss" ? "wss" : "ws";
            var query = "EIO=3&transport=websocket";
            uri.Query = string.IsNullOrEmpty(uri.Query) || uri.Query == "?" ? query : uri.Query.TrimStart('?') + "&" + query;
            var transport = new WebSocket.WebSocket(uri.Uri);
            transport.OnMessage = (ws, text) => { if (ws == _transport) OnText(text); };
            transport.OnBinary = (ws, data) => { if (ws == _transport) OnBinary(data); };
            transport.OnClosed = (ws, code, message) => { if (ws == _transport) Lost(null); };
            transport.OnError = (ws, e) => { if (ws == _transport) Lost(e.Message); };
            _transport = transport;
            _handshakeDone = false;
            _waitingAttachments = null;
            _transportOpenedAt = DateTime.UtcNow;
            transport.Open();
        }

        private void DropTransport()
        {
            if (_transport == null) return;
            var transport = _transport;
            _transport = null;
            transport.Close();
        }

        private void OnText(string text)
        {
            LastResponse = DateTime.Now;
            var packet = Packet.Parse(text);
            switch (packet.TransportEvent)
            {
                case TransportEventTypes.Open:
                    var handshake = JObject.Parse(packet.Payload);
                    // Only the session id is kept as a string, whereas BestHTTP's Handshake is an
                    // object that also carries the ping interval and ping timeout. Here those two
                    // values go only into private fields.
                    Handshake = (string)handshake["sid"];
                    if (handshake["pingInterval"] != null) _pingInterval = TimeSpan.FromMilliseconds((double)handshake["pingInterval"]);
                    if (handshake["pingTimeout"] != null) _pingTimeout = TimeSpan.FromMilliseconds((double)handshake["pingTimeout"]);
                    _handshakeDone = true;
                    _pingSentAt = DateTime.UtcNow;
                    _waitingPong = false;
                    var reconnected = State == States.Reconnecting;
                    State = States.Open;
                    if (reconnected) Socket.Emit("reconnect", null, ReconnectAttempts);
                    ReconnectAttempts = 0;
                    break;
                case TransportEventTypes.Ping:
                    _transport.Send(((int)TransportEventTypes.Pong) + packet.Payload);
                    break;
                case TransportEventTypes.Pong:
                    _waitingPong = false;
                    LastPong = DateTime.Now;
                    break;
                case TransportEventTypes.Close:
                    Lost(null);
                    break;
                case TransportEventTypes.Message:
                    if (packet.Namespace != Socket.Namespace) break;
                    if (packet.AttachmentCount > 0) _waitingAttachments = packet;
                    else Socket.OnPacket(packet);
                    break;
            }
        }

        private void OnBinary(byte[] data)
        {
            LastResponse = DateTime.Now;
            if (_waitingAttachments == null || data.Length == 0 || data[0] != (byte)TransportEventTypes.Message) return;
            var attachment = new byte[data.Length - 1];
            Buffer.BlockCopy(data, 1, attachment, 0, attachment.Length);
            _waitingAttachments.Attachments.Add(attachment);
            if (_waitingAttachments.Attachments.Count < _waitingAttachments.AttachmentCount) return;
            var packet = _waitingAttachments;
            _waitingAttachments = null;
            Socket.OnPacket(packet);
        }

        private void Lost(string error)
        {
            if (State == States.Closed || _transport == null) return;
            DropTransport();
            if (error != null) Socket.Emit(Socket.NameOf(SocketIOEventTypes.Error), null, new Error(SocketIOErrors.Custom, error));
            Socket.OnDisconnected(null);
            if (State == States.Closed) return;
            State = States.Reconnecting;
            var delay = TimeSpan.FromTicks(ReconnectionDelay.Ticks * (ReconnectAttempts + 1));
            _reconnectAt = DateTime.UtcNow + (delay < ReconnectionDelayMax ? delay : ReconnectionDelayMax);
        }
    }
}
