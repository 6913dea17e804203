/*
 * Keeps a framed TCP connection to the configured host on port 5100 and raises connect, disconnect
 * and message events. StartClient resolves the address and starts the Reconnect coroutine, which
 * opens a socket whenever _isConnectionBreak is set. ConnectCallback keeps the socket and starts
 * the Receive coroutine, which runs one BeginReceive at a time. PacketProtocol joins the bytes
 * into messages and calls MessageFormed for each. That method answers "ping" with "pong" and
 * raises the rest. Outgoing strings are queued and sent from Update. Each message pushes a
 * six-second deadline ahead; if it passes, OnDisconnected tears the socket down and restarts
 * Reconnect. Socket callbacks and coroutines share _isConnectionBreak, _canReceive and _client.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Assets.Multiplayer.Social;
using Assets.Scripts;
using Assets.Scripts.Extensions;
using Assets.Multiplayer.EventArguments;
using UnityEngine;
using Assets.Scripts.Config;
using Facebook.Unity;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Utilities = Facebook.Unity.Utilities;

namespace Assets.Multiplayer.Service
{
    public class TcpClient : MonoBehaviour, IClient
    {
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public event EventHandler Connected;
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        
        const int CheckConnectionTimeout = 2000;
        /// <summary>
        /// Seconds per check interval. Three of them, 6 seconds, make the silence allowed before
        /// the connection counts as lost.
        /// </summary>
        const long CheckConnectionTimeoutFloat = 2;
        const int CheckMessagesCount = 3;


        Socket _client;
        IPEndPoint _remoteEndPoint;
        private object _parseLock;
        
        private object _disconnectLock;
        private bool _isConnectionBreak;
        /// <summary>
        /// Set by ReceiveCallback when a read finishes, and cleared by the Receive coroutine before
        /// the next read.
        /// </summary>
        private bool _canReceive;

        /// <summary>
        /// // A lot of disconnect event tries once
        /// </summary>
        DateTime _lastDisconnectedTime;

        private ServerType _serverType;

        private PacketProtocol _packetProtocol;

        /// <summary>
        /// Pairs each "should run" check with the coroutine to start; Update starts at most one of
        /// them per frame.
        /// </summary>
        private Dictionary<Func<bool>, Func<IEnumerator>> _actions;
        private IEnumerator<KeyValuePair<Func<bool>, Func<IEnumerator>>> _actionsEnumerator;

        // In game message queue. Need for test connection
        Queue<string> _messagesQueue;

        /// <summary>
        /// Is ever meet ping. If true start measure time for next ping
        /// </summary>
        bool _isCheckConnection;
        /// <summary>
        /// Deadline in total seconds; CheckConnection declares the connection lost once the clock
        /// passes it.
        /// </summary>
        long _nextCheckConnectionTime;

        /// <summary>
        /// Is connection break manually for disconnect TCP connection
        /// </summary>
        public static bool IsConnectionManuallyBreak { get; set; }

        /// <summary>
        /// This client keeps no ping timestamps, so all three read DateTime.MinValue.
        /// </summary>
        public DateTime LastResponse { get { return DateTime.MinValue; } }
        public DateTime LastPing { get { return DateTime.MinValue; } }
        public DateTime LastPong { get { return DateTime.MinValue; } }

        public void Awake() {
            _parseLock = new object();
            _disconnectLock = new object();
            _actions = new Dictionary<Func<bool>, Func<IEnumerator>>
            {
                {NeedToSendMessage, Send}
            };
            _actionsEnumerator = _actions.GetEnumerator();
            _messagesQueue = new Queue<string>();
            // PacketProtocol calls MessageFormed once for each complete framed message.
            _packetProtocol = new PacketProtocol(StateObject.BufferSize)
            {
                MessageArrived = MessageFormed
            };
        }

        public void Update() {
            CheckConnection();
            if (_actions == null || _actions.Count <= 0) {
                return;
            }
            // The same enumerator is rewound every frame. Only the first action whose check passes
            // starts, so at most one message is sent per frame.
            _actionsEnumerator.Reset();
            while(_actionsEnumerator.MoveNext()) {
                if (!_actionsEnumerator.Current.Key()) {
                    continue;
                }
                StartCoroutine(_actionsEnumerator.Current.Value());
                break;
            }
        }

        public void Destroy()
        {
            LogWithTime("StopAllCoroutines");
            StopAllCoroutines();
            // The connection is marked broken before the socket closes, so the read its closing
            // cancels is taken as this break (OnDisconnected), and so that the Reconnect coroutine
            // opens a new socket on its next pass.
            _isConnectionBreak = true;

            try{
                if (_client != null)
                    _client.Close();
                _client = null;
            }
            catch{
                SyrinoLogger.Log("Close client error");
            }

            // Partial bytes from the old socket are dropped so they cannot join data from the next
            // connection.
            _packetProtocol.ClearBuffers();
            // Liveness checks stay off until ConnectCallback or ResumePings turns them on.
            _isCheckConnection = false;
        }

        public void SetEnable(bool isEnable)
        {
            enabled = isEnable;
        }

        public void StartClient()
        {
            // Subscribers hear Disconnected with true before the first connect attempt; a lost
            // connection raises false.
            if (Disconnected != null)
            {
                Disconnected(this, new DisconnectedEventArgs(true));
            }
            StartCoroutine(StartClientCoroutine());   
        }

        private IEnumerator StartClientCoroutine()
        {
            try
            {
                // Establish the remote endpoint for the socket.
                IPHostEntry ipHostInfo = Dns.GetHostEntry(InstanceBase<ConfigManager>.Instance.LocalConfigs.Host.Replace("https://", string.Empty));
                // Falls back to the first resolved address when none in the list is IPv4 or IPv6.
                // Otherwise the first IPv4 or IPv6 address wins.
                IPAddress ipAddress = ipHostInfo.AddressList[0];
                var type = ipAddress.AddressFamily;
                // For apple iOS 9.2
                foreach (var address in ipHostInfo.AddressList)
                {
                    type = address.AddressFamily;
                    if (type == AddressFamily.InterNetwork ||
                        type == AddressFamily.InterNetworkV6)
                    {
                        ipAddress = address;
                        break;
                    }
                }
                _remoteEndPoint = new IPEndPoint(ipAddress, 5100);

                // Stamping now makes OnDisconnected ignore any disconnect within the next second.
                _lastDisconnectedTime = DateTime.Now;
                // Marking the connection broken makes the new Reconnect coroutine connect on its
                // first pass.
                _isConnectionBreak = true;
                StartCoroutine(Reconnect());
            }
            catch(Exception exception)
            {
                SyrinoLogger.LogError(exception.ToString());
            }

            // This loop only keeps the coroutine alive, one second per pass, until
            // StopAllCoroutines ends it.
            while (true)
            {
                yield return WaitSecond;
            }
        }

        /// <summary>
        /// Runs on a socket thread pool thread once an asynchronous connect finishes.
        /// </summary>
        void ConnectCallback(IAsyncResult ar)
        {
            LogWithTime("ConnectCallback");
            try 
            {
                Socket client = (Socket)ar.AsyncState;
                client.EndConnect(ar);

                // When a socket is already held, the newly connected one is closed and dropped, so
                // only one socket is ever kept.
                if (this._client != null)
                {
                    client.Close();
                    return;
                }
                
                this._client = client;
                _isConnectionBreak = false;

                    // Old partial data is cleared before Connected is raised and reading begins.
                    _packetProtocol.ClearBuffers();

                    OnConnected();

                // The first deadline is 6 seconds after connecting.
                ResetCheckConnectionState();

                // Coroutines can only be started on the Unity main thread, so the read loop is
                // queued there. It is skipped when IsDestroy reports true.
                Dispatcher.InvokeAsync(()=>{
                    if(this.IsDestroy())
                        return;
                    StartCoroutine(Receive());
                });
            }
            catch (SocketException se)
            {
                SyrinoLogger.LogError(se.ToString());
                // A failed connect goes through the disconnect path. If a disconnect was taken
                // less than a second ago, that path only sets _isConnectionBreak, and Reconnect
                // retries on its next pass.
                this.OnDisconnected("ConnectCallback socket exception");
            }
            catch (Exception e)
            {
                SyrinoLogger.LogError(e.ToString());
            }
        }

        void ResetCheckConnectionState()
        {
            _nextCheckConnectionTime = Utilities.TotalSeconds(DateTime.Now)+ CheckConnectionTimeoutFloat*3;
            _isCheckConnection = true;
        }

        void CheckConnection()
        {
            if (!_isCheckConnection) {
                return;
            }

            // Example: connected at t=100 s, the deadline is 106 s; the first Update after 106 s
            // with no message in between declares the break. Setting IsConnectionManuallyBreak
            // forces it at once.
            if (Utilities.TotalSeconds(DateTime.Now) > _nextCheckConnectionTime
                || IsConnectionManuallyBreak)
            {
                // Checks stop so the break is reported only once.
                _isCheckConnection = false;

                SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " Connection was break. Try to reconnect.");

                // OnDisconnected is called before the flag is set, because it returns early when
                // _isConnectionBreak is already true.
                OnDisconnected("CheckConnection pings lost");

                _isConnectionBreak = true;
            }
        }

        public void PausePings()
        {
            // Stops the deadline check, so a long silence is not treated as lost.
            _isCheckConnection = false;
        }

        public void ResumePings()
        {
            // Restarts checking with a fresh 6-second deadline, so time spent paused is not
            // counted.
            ResetCheckConnectionState();
        }

        #region Connect coroutines

        WaitForSecondsRealtime WaitSecond
        {
            get
            {
                // A new wait object on each read, timed in real time, so Time.timeScale does not
                // stretch it.
                return new WaitForSecondsRealtime(1);
            }
        }

        IEnumerator Reconnect()
        {
            LogWithTime("Reconnect begin");
            while (true)
            {
                // While connected, the loop polls once per frame.
                if (!_isConnectionBreak) {
                    yield return null;
                    continue;
                }

                // For stop reconnecting while it was destroyed
                if (!IsConnectionManuallyBreak)
                {
                    LogWithTime("Reconnect: _isConnectionBreak: " + _isConnectionBreak);
                    // Cleared before the connect starts, so each break produces one attempt; a
                    // failed attempt sets the flag again through OnDisconnected.
                    _isConnectionBreak = false;

                    Socket socket = new Socket(_remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                    socket.BeginConnect(_remoteEndPoint,
                        ConnectCallback, socket);
                }
                // The one-second wait spaces out attempts; while IsConnectionManuallyBreak is set
                // the loop only waits.
                yield return WaitSecond;
            }
        }

        #endregion

        #region Receivers coroutines

        IEnumerator Receive() {
            LogWithTime("Start receiving");
            // Cleared first so the loop below waits for this coroutine's own read to finish.
            _canReceive = false;
            while (true)
            {
                if (_client == null)
                    yield break;

                // Starts exactly one asynchronous read; the next read is started only after
                // ReceiveCallback sets _canReceive.
                Receive(_client);
                // Waiting for receive next packet
                while (!_canReceive)
                {
                    yield return null;
                }

                // A break seen after a read ends the loop; ConnectCallback starts a new one on the
                // next connection.
                if (_isConnectionBreak)
                    yield break;

                _canReceive = false;
            }
        }

        void Receive(Socket client) {
            try
            {
                // Create the state object.
                StateObject state = new StateObject
                {
                    WorkSocket = client
                };
                // Begin receiving the data from the remote device.
                client.BeginReceive(state.Buffer, 0, StateObject.BufferSize, 0,
                    ReceiveCallback, state);
            }
            catch (Exception e)
            {
                SyrinoLogger.LogError(e.ToString());
            }
        }                                                  

        /// <summary>
        /// Runs on a socket thread when a read completes, or fails once Destroy has closed the
        /// socket.
        /// </summary>
        void ReceiveCallback(IAsyncResult ar) {
            try
            {
                StateObject state = (StateObject)ar.AsyncState;
                Socket client = state.WorkSocket;

                // Read data from the remote device.
                int bytesRead = client.EndReceive(ar);
                if (bytesRead > 0)
                {
                    // Only the bytes actually read are copied, so the buffer can be dropped with
                    // its StateObject.
                    var receivedBytes = new byte[bytesRead];
                    Array.Copy(state.Buffer, receivedBytes, bytesRead);

                    // The lock keeps parser input from different callbacks from interleaving.
                    lock (_parseLock)
                    {
                        _packetProtocol.DataReceived(receivedBytes);
                    }
                }
            }
            catch (SocketException se)
            {
                SyrinoLogger.LogError(se.ToString());
                this.OnDisconnected("ReceiveCallback socket exception");
            }
            catch (ObjectDisposedException)
            {
                SyrinoLogger.Log("Client disposed.");
            }
            catch (Exception e)
            {
                SyrinoLogger.LogError(e.ToString());
            }
            finally
            {
                // Set on every outcome, including a zero-byte read, so the Receive coroutine never
                // waits forever.
                _canReceive = true;
            }
        }

        void MessageFormed(byte[] messageBytes) {
            // Any complete message, ping or not, moves the deadline to now plus 6 seconds.
            _nextCheckConnectionTime = Utilities.TotalSeconds(DateTime.Now) + CheckConnectionTimeoutFloat * CheckMessagesCount;
            var messageString = Encoding.UTF8.GetString(messageBytes, 0, messageBytes.Length);
            // A "ping" is answered at once with a framed "pong" and is not raised to subscribers.
            if (messageString.Equals("ping"))
            {
                var data = PacketProtocol.WrapMessage(Encoding.UTF8.GetBytes("pong"));
                try
                {
                    _client.BeginSend(data, 0, data.Length, 0, SendCallback, _client);
                }
                catch (SocketException se)
                {
                    SyrinoLogger.LogError(se.ToString());
                    this.OnDisconnected("MessageFormed socket exception");
                }
            }
            else
            {
                ReceivedMessageFromServer(messageString);
            }
        }

        void ReceivedMessageFromServer(string response)
        {
            if (MessageReceived != null)
            {
                MessageReceived(this, new MessageReceivedEventArgs(response));
            }
        }

        #endregion

        #region Send coroutines

        bool NeedToSendMessage() {
            // Gates Send so a message is dequeued only while a connected socket exists.
            return _messagesQueue.Count > 0 && _client != null && _client.Connected;
        }

        IEnumerator Send() {
            // The message is dequeued only once a connection exists (see NeedToSendMessage), so
            // during an outage it stays in the queue and survives Destroy.
            string message = _messagesQueue.Dequeue();
            while (_client == null || !_client.Connected)
            {
                yield return null;
            }
            // Each message is framed by PacketProtocol, UTF-8 encoded, before sending.
            var byteData = PacketProtocol.WrapMessage(Encoding.UTF8.GetBytes(message));
            try
            {
                _client.BeginSend(byteData, 0, byteData.Length, 0, SendCallback, _client);
            }
            catch (SocketException se) {
                SyrinoLogger.LogError(se.ToString());
                this.OnDisconnected("Send socket exception");
            }
        }

        public void Send(string data)
        {
            // Only queues the message; Update sends it once the connection allows.
            _messagesQueue.Enqueue(data);
        }

        /// <summary>
        /// Completes a send on a socket thread; a socket error starts the disconnect path.
        /// </summary>
        void SendCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the socket from the state object.
                Socket client = (Socket)ar.AsyncState;

                // Complete sending the data to the remote device.
                client.EndSend(ar);
            }
            catch (SocketException se)
            {
                SyrinoLogger.LogError(se.ToString());
                this.OnDisconnected("SendCallback socket exception");
            }
            catch (Exception e)
            {
                SyrinoLogger.LogError(e.ToString());
            }
        }

        #endregion

        protected virtual void OnConnected()
        {
            SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " OnConnected");
            if (Connected != null)
            {
                Connected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Can be called at once from socket threads and from Update, so the check runs under a
        /// lock.
        /// </summary>
        protected virtual void OnDisconnected(string reason)
        {
            lock(_disconnectLock)
            {
                // Calls are merged: any call while already broken, or within one second of the
                // last accepted one, only sets the flag. Example: a receive and a send fail 200 ms
                // apart, and only the first goes on.
                if (_isConnectionBreak || DateTime.Now - _lastDisconnectedTime < new TimeSpan(0, 0, 0, 1))
                {
                    _isConnectionBreak = true;
                    return;
                }
                _lastDisconnectedTime = DateTime.Now;
            }
            

            SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " OnDisconnected");

            // Teardown runs on the main thread. Destroy stops all coroutines, including the old
            // Reconnect and Receive, and marks the break, so the Reconnect started here connects
            // on its first pass.
            Dispatcher.InvokeAsync(()=>{
                Destroy();
                if (Disconnected != null)
                {
                    Disconnected(this, new DisconnectedEventArgs(false));
                }

                // A destroyed Unity component compares equal to null, so no coroutine is started
                // on it.
                if(!this.Equals(null))
                    StartCoroutine(Reconnect());
            });

        }

        void LogWithTime(string message)
        {
            SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " " + message);
        }
    }
}
