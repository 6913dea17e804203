using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Multiplayer.Service
{
    /// <summary>
    /// One parsed server message: its type, the typed fields JsonParser read from MessageText
    /// (only the fields its map lists, and only non-null ones) and the raw message it came from.
    /// </summary>
    public class Response
    {
        private readonly JToken _rawMessage;

        public Response(int index, string messageType, Dictionary<string, object> data, JToken rawMessage = null)
        {
            Index = index;
            MessageType = messageType;
            Data = data ?? new Dictionary<string, object>();
            _rawMessage = rawMessage;
        }

        /// <summary>
        /// The per-message counter JsonParser gives every received message; -1 for messages made on
        /// the client. The recorder sets it back to the recorded value when it replays a game.
        /// </summary>
        public int Index { get; set; }

        public string MessageType { get; private set; }

        public Dictionary<string, object> Data { get; private set; }

        /// <summary>
        /// The raw message as compact JSON, or null for a message made on the client.
        /// </summary>
        public string RawResponse
        {
            get { return _rawMessage == null ? null : _rawMessage.ToString(Formatting.None); }
        }
    }
}
