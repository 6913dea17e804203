/*
 * Wraps a BestHTTP Socket.IO connection behind IClient. StartClient builds a SocketManager for the
 * configured URI over WebSocket, registers handlers for connect, error, disconnect, "reconnecting"
 * and "message", and then opens it. Each incoming "message" packet carries a MessagePack
 * attachment, which is converted to a JToken and raised as MessageReceived. Send does the reverse
 * and packs a string with MessagePack. Connect and disconnect are passed on as the Connected and
 * Disconnected events, after the connection test manager is told. Send and Destroy use _manager
 * without a check, so StartClient must run before them.
 */
using System;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Extensions;
using Assets.Multiplayer.EventArguments;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using MessagePack;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Assets.Multiplayer.ConnectionTest;
using Assets.Scripts.Config;
using Assets.Scripts.Logs;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Assets.Multiplayer.Service
{
    class SocketIOClient : MonoBehaviour, IClient
    {
        public event EventHandler Connected;
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        private SocketManager _manager;
        /// <summary>
        /// Threshold for the reconnect counter; OnReconnecting shows how the counter wraps.
        /// </summary>
        private const int MaxReconnetingsInRow = 3;
        private int reconnectings = 0;

        #region Logs
        /// <summary>
        /// These timestamps come from the manager. They read DateTime.MinValue before StartClient
        /// and after Destroy.
        /// </summary>
        public DateTime LastResponse
        {
            get { return _manager != null ? _manager.LastResponse : DateTime.MinValue; }
        }

        public DateTime LastPing
        {
            get { return _manager != null ? _manager.LastPing : DateTime.MinValue; }
        }

        public DateTime LastPong
        {
            get { return _manager != null ? _manager.LastPong : DateTime.MinValue; }
        }
        #endregion
        public void StartClient()
        {
            SyrinoLogger.Log("Start socket io client");

            // Calling StartClient again closes and drops the previous manager first, so only one
            // manager is open at a time.
            if (_manager != null)
            {
                Destroy();
            }

            // AutoConnect is off, so every handler below is registered before Open starts the
            // connection.
            _manager = new SocketManager(new Uri(InstanceBase<ConfigManager>.Instance.LocalConfigs.ConnectionUri), new SocketOptions
            {
                AutoConnect = false,
                ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket,
                Timeout = TimeSpan.FromSeconds(30),
            });

            _manager.Socket.On(SocketIOEventTypes.Connect, OnConnected);
            _manager.Socket.On(SocketIOEventTypes.Error, OnError);
            _manager.Socket.On(SocketIOEventTypes.Disconnect, OnDisconnected);
            _manager.Socket.On("reconnecting", OnReconnecting);
            _manager.Socket.On("message", OnMessageReceived);
            // Payloads are left undecoded; OnMessageReceived reads the binary attachment itself.
            _manager.Socket.AutoDecodePayload = false;
            // The counter restarts with every new manager.
            reconnectings = 0;
            _manager.Open();
        }

        private void OnReconnecting(Socket socket, Packet packet, params object[] args)
        {
            SyrinoLogger.LogWarning(DateTime.Now.ToString("HH:mm:ss.fff") + " Reconnecting");
            // Trace from 0: calls one to four raise the counter to 1, 2, 3 and 4. The fifth call
            // sees 4 > 3 and resets it to 0, so it cycles through five values.
            if (reconnectings > MaxReconnetingsInRow)
            {
                reconnectings = 0;
            }
            else
            {
                reconnectings++;
            }
        }

        /// <summary>
        /// Coroutine: waits until the settings update for the Prod server finishes, then asks
        /// MultiplayerController to change servers.
        /// </summary>
        private System.Collections.IEnumerator RefreshServer()
        {
            var serverToConnect = ServerType.Prod;
            yield return InstanceBase<ConnectSettingsManager>.Instance.UpdateSettings(serverToConnect);
            InstanceBase<MultiplayerController>.Instance.ChangeServer();
        }

        protected virtual void OnConnected(Socket socket, Packet packet, params object[] args)
        {
            // A successful connect clears the reconnect counter.
            reconnectings = 0;
            // A failure in the connection test manager is only logged, so it never stops Connected
            // from being raised.
            try
            {
                InstanceBase<ConnectionTestManager>.Instance.OnConnect();
            }
            catch (Exception exception)
            {
                SyrinoLogger.LogError(exception.Message);
            }

            SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + " OnConnected");
            if (Connected != null)
            {
                Connected(this, EventArgs.Empty);
            }
        }

        private void OnDisconnected(Socket socket, Packet packet, params object[] args)
        {
            SyrinoLogger.LogWarning(DateTime.Now.ToString("HH:mm:ss.fff") + " OnDisconnected");
            try
            {
                // The test manager is told only when ServerConfigs has a LogDisconnects entry
                // whose first element is true. A missing config or entry skips the call.
                if (InstanceBase<ConfigManager>.IsInitialized
                    && InstanceBase<ConfigManager>.Instance.ServerConfigs != null
                    && InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("LogDisconnects")
                    && (bool)InstanceBase<ConfigManager>.Instance.ServerConfigs["LogDisconnects"][0])
                {
                    InstanceBase<ConnectionTestManager>.Instance.OnDisconnected();
                }
            }
            catch(Exception exception)
            {
                InstanceBase<RemoteLogger>.Instance.LogException(exception, string.Empty);
            }
            finally
            {
                // Raised in finally, so subscribers hear of the disconnect even when the config
                // lookup or the test manager throws.
                if (Disconnected != null)
                {
                    Disconnected(this, new DisconnectedEventArgs(false));
                }
            }
        }

        private void OnError(Socket socket, Packet packet, params object[] args)
        {
            // Only the first argument is logged; a fixed text stands in when there are none.
            if (args != null && args.Length > 0)
            {
                SyrinoLogger.Log("Error: " + args[0]);
            }
            else
            {
                SyrinoLogger.Log("Error: No args");
            }
            
        }

        private void OnMessageReceived(Socket socket, Packet packet, params object[] args)
        {
            // The first attachment is converted from MessagePack to a JToken. A null result goes
            // to the remote logger and is not raised.
            JToken serverMessage = MessagePackSerializer.ToNewtoonJson(packet.Attachments[0]);
            if (serverMessage != null)
            {
                if (MessageReceived != null)
                {
                    MessageReceived(this, new MessageReceivedEventArgs(serverMessage));
                }
            }
            else
            {
                InstanceBase<RemoteLogger>.Execute(instance =>
                {
                    instance.LogMessage("Soket_IO_exception", $"OnMessageReceived error: Message is null");
                });
            }
        }

        public void Destroy()
        {
            SyrinoLogger.LogWarning("Socket io destroy");
            // Until StartClient runs again, Send has no manager and the timestamps read
            // DateTime.MinValue.
            _manager.Close();
            _manager = null;
        }

        public void SetEnable(bool isEnable)
        {
            enabled = isEnable;
        }

        public void Send(string message)
        {
            // The string is packed with MessagePack and handed to FastJsonEmit as bytes, the
            // reverse of OnMessageReceived.
            byte[] packetBytes = MessagePackSerializer.Serialize(message);
            _manager.Socket.FastJsonEmit(packetBytes);
        }


        /// <summary>
        /// No-op in this client, as is ResumePings.
        /// </summary>
        public void PausePings()
        {
        }

        public void ResumePings()
        {
        }
    }
}
