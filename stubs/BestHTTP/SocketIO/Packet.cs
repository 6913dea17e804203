// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): Socket.IO packets and their Engine.IO 3 / Socket.IO 2 text framing.
using System.Collections.Generic;
using System.Text;

namespace BestHTTP.SocketIO
{
    /// <summary>Socket.IO packet types, numbered as on the wire.</summary>
    public enum SocketIOEventTypes { Unknown = -1, Connect = 0, Disconnect = 1, Event = 2, Ack = 3, Error = 4, BinaryEvent = 5, BinaryAck = 6 }

    /// <summary>Engine.IO packet types, numbered as on the wire.</summary>
    public enum TransportEventTypes { Unknown = -1, Open = 0, Close = 1, Ping = 2, Pong = 3, Message = 4, Upgrade = 5, Noop = 6 }

    /// <summary>
    /// One packet: the Engine.IO type, and for messages the Socket.IO type, namespace, ack id, JSON payload and the
    /// binary attachments that follow it in their own frames. Text form: "4" + type + ["n-"] + ["/nsp,"] + [id] + [json].
    /// </summary>
    public sealed class Packet
    {
        internal Packet(TransportEventTypes transportEvent, SocketIOEventTypes socketIOEvent, string nsp, string payload, int attachmentCount = 0, int id = -1)
        {
            TransportEvent = transportEvent;
            SocketIOEvent = socketIOEvent;
            Namespace = nsp;
            Payload = payload;
            AttachmentCount = attachmentCount;
            Id = id;
            Attachments = new List<byte[]>();
        }

        public TransportEventTypes TransportEvent { get; private set; }
        public SocketIOEventTypes SocketIOEvent { get; private set; }
        public string Namespace { get; private set; }
        public string Payload { get; private set; }
        public int Id { get; private set; }
        public int AttachmentCount { get; private set; }
        public List<byte[]> Attachments { get; private set; }
        public string EventName { get; internal set; }

        internal static Packet Parse(string text)
        {
            var transport = text.Length > 0 && text[0] >= '0' && text[0] <= '6' ? (TransportEventTypes)(text[0] - '0') : TransportEventTypes.Unknown;
            if (transport != TransportEventTypes.Message || text.Length < 2)
                return new Packet(transport, SocketIOEventTypes.Unknown, "/", text.Length > 1 ? text.Substring(1) : string.Empty);
            var type = text[1] >= '0' && text[1] <= '6' ? (SocketIOEventTypes)(text[1] - '0') : SocketIOEventTypes.Unknown;
            var i = 2;
            var attachments = 0;
            if (type == SocketIOEventTypes.BinaryEvent || type == SocketIOEventTypes.BinaryAck)
            {
                var dash = text.IndexOf('-', i);
                if (dash > i && int.TryParse(text.Substring(i, dash - i), out attachments)) i = dash + 1;
            }
            var nsp = "/";
            if (i < text.Length && text[i] == '/')
            {
                var comma = text.IndexOf(',', i);
                var end = comma < 0 ? text.Length : comma;
                nsp = text.Substring(i, end - i);
                i = comma < 0 ? end : end + 1;
            }
            var id = -1;
            var idStart = i;
            while (i < text.Length && char.IsDigit(text[i])) i++;
            if (i > idStart) id = int.Parse(text.Substring(idStart, i - idStart));
            return new Packet(transport, type, nsp, text.Substring(i), attachments, id);
        }

        internal string Encode()
        {
            var text = new StringBuilder().Append((int)TransportEvent);
            if (TransportEvent == TransportEventTypes.Message)
            {
                text.Append((int)SocketIOEvent);
                if (AttachmentCount > 0) text.Append(AttachmentCount).Append('-');
                if (Namespace != "/") text.Append(Namespace).Append(',');
                if (Id >= 0) text.Append(Id);
            }
            return text.Append(Payload).ToString();
        }
    }
}
