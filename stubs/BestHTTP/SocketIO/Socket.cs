// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): a Socket.IO socket (one namespace of a manager).
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO.Events;
using Newtonsoft.Json.Linq;

namespace BestHTTP.SocketIO
{
    /// <summary>
    /// The socket of one namespace. Handlers registered with On run on the main thread. Events emitted while the
    /// socket is not connected wait and go out, in order, once the server has confirmed the connection.
    /// </summary>
    public sealed class Socket
    {
        private readonly Dictionary<string, List<SocketIOCallback>> _handlers = new Dictionary<string, List<SocketIOCallback>>();
        private readonly List<(Packet Packet, List<byte[]> Attachments)> _offline = new List<(Packet, List<byte[]>)>();

        internal Socket(string nsp, SocketManager manager) { Namespace = nsp; Manager = manager; AutoDecodePayload = true; }

        public SocketManager Manager { get; private set; }
        public string Namespace { get; private set; }
        public bool IsOpen { get; private set; }

        /// <summary>With true, event arguments are decoded from the JSON payload (attachments put in place of their placeholders); with false handlers get no arguments and read the packet.</summary>
        public bool AutoDecodePayload { get; set; }

        public void On(string eventName, SocketIOCallback callback)
        {
            if (!_handlers.TryGetValue(eventName, out var list)) _handlers[eventName] = list = new List<SocketIOCallback>();
            list.Add(callback);
        }

        public void On(SocketIOEventTypes type, SocketIOCallback callback) { On(NameOf(type), callback); }

        /// <summary>Emits a "message" event whose one argument is the given bytes, sent as a binary attachment.</summary>
        public Socket FastJsonEmit(byte[] data)
        {
            var packet = new Packet(TransportEventTypes.Message, SocketIOEventTypes.BinaryEvent, Namespace, "[\"message\",{\"_placeholder\":true,\"num\":0}]", 1);
            var attachments = new List<byte[]> { data };
            if (IsOpen) Manager.Send(packet, attachments);
            else _offline.Add((packet, attachments));
            return this;
        }

        internal static string NameOf(SocketIOEventTypes type) { return type.ToString().ToLowerInvariant(); }

        internal void OnPacket(Packet packet)
        {
            switch (packet.SocketIOEvent)
            {
                case SocketIOEventTypes.Connect:
                    IsOpen = true;
                    foreach (var waiting in _offline) Manager.Send(waiting.Packet, waiting.Attachments);
                    _offline.Clear();
                    Emit(NameOf(SocketIOEventTypes.Connect), packet);
                    break;
                case SocketIOEventTypes.Disconnect:
                    OnDisconnected(packet);
                    break;
                case SocketIOEventTypes.Error:
                    // The server's error is a JSON string or an object with a "message".
                    var error = packet.Payload.Length == 0 ? null : JToken.Parse(packet.Payload);
                    var text = error is JObject ? (string)error["message"] : (string)error;
                    Emit(NameOf(SocketIOEventTypes.Error), packet, new Error(SocketIOErrors.User, text ?? packet.Payload));
                    break;
                case SocketIOEventTypes.Event:
                case SocketIOEventTypes.BinaryEvent:
                    var items = JArray.Parse(packet.Payload);
                    packet.EventName = (string)items[0];
                    Emit(packet.EventName, packet, AutoDecodePayload ? items.Skip(1).Select(item => Decode(item, packet.Attachments)).ToArray() : new object[0]);
                    break;
            }
        }

        /// <summary>The socket lost its connection or was closed: "disconnect" handlers run once per connection.</summary>
        internal void OnDisconnected(Packet packet)
        {
            if (!IsOpen) return;
            IsOpen = false;
            Emit(NameOf(SocketIOEventTypes.Disconnect), packet);
        }

        internal void ClearOffline() { _offline.Clear(); }

        internal void Emit(string eventName, Packet packet, params object[] args)
        {
            if (!_handlers.TryGetValue(eventName, out var list)) return;
            foreach (var handler in list.ToArray())
            {
                try { handler(this, packet, args); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }

        // JSON values become plain .NET values (objects as dictionaries, arrays as lists); a placeholder becomes its attachment.
        private static object Decode(JToken token, List<byte[]> attachments)
        {
            if (token is JObject obj)
            {
                if ((bool?)obj["_placeholder"] == true && obj["num"] != null && (int)obj["num"] < attachments.Count) return attachments[(int)obj["num"]];
                return obj.Properties().ToDictionary(p => p.Name, p => Decode(p.Value, attachments));
            }
            if (token is JArray array) return array.Select(item => Decode(item, attachments)).ToList();
            return ((JValue)token).Value;
        }
    }
}
