// Stand-in for the game server: the loopback TCP listener, PacketProtocol framing, the ping the client's watchdog expects, and the request dispatcher.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Assets.Multiplayer.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;

namespace StandIns
{
    /// <summary>
    /// The game server the client's TcpClient talks to, run in this process. It listens on the host of the
    /// client's settings file (Resources/Config/ConnectSettings, the server the preloader picks), which must be a
    /// loopback address, at the client's fixed port 5100 (or a chosen or free port for tests, see <see cref="Port"/>).
    /// Each message is one JSON object {"MessageType", "MessageText"} framed by PacketProtocol; "ping" goes out every
    /// <see cref="PingInterval"/> ms and the client's "pong" is taken without a reply. Requests are answered from
    /// <see cref="State"/>, which a test may read or change between requests.
    /// </summary>
    public sealed partial class GameServer
    {
        public const int DefaultPort = 5100;
        public const int PingInterval = 2000;

        private static readonly object StartLock = new object();
        private static GameServer _running;

        /// <summary>Where the server writes what it does; null keeps it silent.</summary>
        public static Action<string> Log { get; set; }

        /// <summary>The running server's in-memory state; null when stopped. Lock it (or use <see cref="Sync"/>) to change it while clients are connected.</summary>
        public static GameServerState State { get { return _running?._state; } }

        /// <summary>The lock every request is handled under.</summary>
        public static object Sync { get { return _running?._state; } }

        /// <summary>The port the running server listens at (the free port picked when started with port 0).</summary>
        public static int Port { get { return _running == null ? 0 : ((IPEndPoint)_running._listener.LocalEndpoint).Port; } }

        public static bool IsRunning { get { return _running != null; } }

        /// <summary>Starts the server, with a fresh state unless one is given; a running one is stopped first.</summary>
        public static void Start(int port = DefaultPort, GameServerState state = null)
        {
            lock (StartLock)
            {
                Stop();
                var server = new GameServer(state ?? new GameServerState());
                server.Listen(ListenAddress(), port);
                _running = server;
            }
        }

        public static void Stop()
        {
            lock (StartLock)
            {
                if (_running == null) return;
                _running.Close();
                _running = null;
            }
        }

        /// <summary>
        /// The address the client reaches: the Host of its settings, resolved the way TcpClient resolves it (the first
        /// IPv4 or IPv6 entry). Anything but a loopback address is refused.
        /// </summary>
        private static IPAddress ListenAddress()
        {
            var asset = Resources.Load<TextAsset>("Config/ConnectSettings");
            if (asset == null) throw new InvalidOperationException("GameServer: settings asset Config/ConnectSettings not found");
            var host = (string)JObject.Parse(asset.text)[ServerType.Prod.ToString()]?["Host"];
            if (string.IsNullOrEmpty(host)) throw new InvalidOperationException("GameServer: no Host in the settings for " + ServerType.Prod);
            var addresses = Dns.GetHostEntry(host.Replace("https://", string.Empty)).AddressList;
            var address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork || a.AddressFamily == AddressFamily.InterNetworkV6) ?? addresses[0];
            if (!IPAddress.IsLoopback(address)) throw new InvalidOperationException("GameServer: the settings' host " + host + " is not a loopback address");
            return address;
        }

        private readonly GameServerState _state;
        private readonly Dictionary<string, Action<Session, JObject>> _handlers;
        private readonly List<Session> _sessions = new List<Session>();
        private TcpListener _listener;
        private Timer _pingTimer;
        private volatile bool _closed;

        private GameServer(GameServerState state)
        {
            _state = state;
            _handlers = new Dictionary<string, Action<Session, JObject>>();
            AddAccountHandlers();
            AddChestHandlers();
            AddLobbyHandlers();
            AddEconomyHandlers();
            AddSocialHandlers();
            AddTableHandlers();
            AddReconnectHandlers();
        }

        private void Listen(IPAddress address, int port)
        {
            _listener = new TcpListener(address, port);
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
            _pingTimer = new Timer(_ => PingAll(), null, PingInterval, PingInterval);
            Write("listening at " + _listener.LocalEndpoint);
        }

        private void Close()
        {
            _closed = true;
            _pingTimer?.Dispose();
            _listener.Stop();
            lock (_state)
            {
                _state.StopTables();
                foreach (var session in _sessions.ToArray()) session.Close();
                _sessions.Clear();
            }
            Write("stopped");
        }

        private void AcceptLoop()
        {
            while (!_closed)
            {
                Socket socket;
                try { socket = _listener.AcceptSocket(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                var session = new Session(this, socket);
                lock (_state) _sessions.Add(session);
                Write("client connected: " + socket.RemoteEndPoint);
                new Thread(session.ReceiveLoop) { IsBackground = true, Name = "GameServer session" }.Start();
            }
        }

        private void PingAll()
        {
            Session[] sessions;
            lock (_state) sessions = _sessions.ToArray();
            foreach (var session in sessions) session.SendText("ping");
        }

        private void OnMessage(Session session, string text)
        {
            if (text == "pong") return;
            JObject message;
            try { message = JObject.Parse(text); }
            catch (JsonException) { Write("not JSON: " + text); return; }
            var type = (string)message["MessageType"];
            var body = message["MessageText"] as JObject ?? new JObject();
            lock (_state)
            {
                if (session.IsClosed) return;
                Action<Session, JObject> handler;
                if (type == null || !_handlers.TryGetValue(type, out handler))
                {
                    Write("not answered: " + type);
                    return;
                }
                Write("<- " + type + (session.Account != null ? " (" + session.Account.Id + ")" : string.Empty));
                try { handler(session, body); }
                catch (Exception e) { Write("error in " + type + ": " + e); }
            }
        }

        private void OnClosed(Session session)
        {
            lock (_state)
            {
                _sessions.Remove(session);
                if (session.Account != null && session.Account.Session == session)
                {
                    session.Account.Session = null;
                    OnAccountOffline(session.Account);
                }
            }
            Write("client gone");
        }

        /// <summary>The sessions of signed-in players, for messages to everyone in the lobby.</summary>
        private IEnumerable<Session> SignedIn { get { return _sessions.Where(s => s.Account != null).ToArray(); } }

        private void On(string messageType, Action<Session, JObject> handler) { _handlers[messageType] = handler; }

        /// <summary>A handler that first requires a signed-in session, answering "unauthorized" (the client signs in again) otherwise, and "works_on_server" while the server is under works.</summary>
        private void OnSignedIn(string messageType, Action<Session, JObject> handler)
        {
            _handlers[messageType] = (session, body) =>
            {
                if (session.Account == null) session.SendError(Assets.Multiplayer.ErrorType.Unauthorized);
                else if (_state.WorksOnServer != null) session.SendError(Assets.Multiplayer.ErrorType.WorksOnServer, _state.WorksOnServer);
                else handler(session, body);
            };
        }

        private static void Write(string line) { Log?.Invoke("[GameServer] " + line); }

        /// <summary>One client connection.</summary>
        internal sealed class Session
        {
            private readonly GameServer _server;
            private readonly Socket _socket;
            private readonly object _sendLock = new object();
            private readonly PacketProtocol _protocol = new PacketProtocol(0);

            internal Session(GameServer server, Socket socket)
            {
                _server = server;
                _socket = socket;
                _protocol.MessageArrived = bytes => _server.OnMessage(this, Encoding.UTF8.GetString(bytes));
            }

            /// <summary>The signed-in account, or null.</summary>
            public ServerAccount Account { get; set; }

            public bool IsClosed { get; private set; }

            internal void ReceiveLoop()
            {
                var buffer = new byte[StateObject.BufferSize > 0 ? StateObject.BufferSize : 65536];
                try
                {
                    while (true)
                    {
                        int read = _socket.Receive(buffer);
                        if (read <= 0) break;
                        var bytes = new byte[read];
                        Array.Copy(buffer, bytes, read);
                        _protocol.DataReceived(bytes);
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                catch (ProtocolViolationException e) { Write("bad frame: " + e.Message); }
                Close();
                _server.OnClosed(this);
            }

            public void Send(string messageType, JObject text)
            {
                Write("-> " + messageType + (Account != null ? " (" + Account.Id + ")" : string.Empty));
                SendText(new JObject { { "MessageType", messageType }, { "MessageText", text ?? new JObject() } }.ToString(Formatting.None));
            }

            public void SendError(string error, string text = null)
            {
                var body = new JObject { { "Error", error } };
                if (text != null) body["Text"] = text;
                Send(Assets.Multiplayer.MessageType.ServerError, body);
            }

            internal void SendText(string text)
            {
                var data = PacketProtocol.WrapMessage(Encoding.UTF8.GetBytes(text));
                lock (_sendLock)
                {
                    if (IsClosed) return;
                    try { _socket.Send(data); }
                    catch (SocketException) { Close(); }
                    catch (ObjectDisposedException) { Close(); }
                }
            }

            public void Close()
            {
                lock (_sendLock)
                {
                    if (IsClosed) return;
                    IsClosed = true;
                }
                try { _socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { } catch (ObjectDisposedException) { }
                _socket.Close();
            }
        }
    }
}
