// Stand-in for the Firebase Unity SDK (Firebase.Messaging): a local token from settings and messages handed in by a host or test.
using System;
using System.Collections.Generic;
using System.Text;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public FirebaseMessage(IDictionary<string, string> data, bool notificationOpened, byte[] rawData = null)
        {
            Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>());
            NotificationOpened = notificationOpened;
            RawData = rawData ?? new byte[0];
        }

        public IDictionary<string, string> Data { get; private set; }
        public bool NotificationOpened { get; private set; }
        public byte[] RawData { get; private set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; private set; }
    }

    /// <summary>
    /// No push service is reached. Once FirebaseApp's check has run, every TokenReceived handler
    /// gets the registration token from DURAK_PUSH_TOKEN (default "local-push-token"), and a
    /// handler added later gets it when added. Deliver hands a message to MessageReceived.
    /// </summary>
    public static class FirebaseMessaging
    {
        private static readonly List<EventHandler<TokenReceivedEventArgs>> _tokenHandlers = new List<EventHandler<TokenReceivedEventArgs>>();
        private static bool _started;

        public static string Token
        {
            get
            {
                string token = Environment.GetEnvironmentVariable("DURAK_PUSH_TOKEN");
                return string.IsNullOrEmpty(token) ? "local-push-token" : token;
            }
        }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                if (value == null) return;
                _tokenHandlers.Add(value);
                if (_started) value(null, new TokenReceivedEventArgs(Token));
            }
            remove { _tokenHandlers.Remove(value); }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        internal static void Start()
        {
            if (_started) return;
            _started = true;
            var args = new TokenReceivedEventArgs(Token);
            foreach (var handler in _tokenHandlers.ToArray()) handler(null, args);
        }

        /// <summary>Stand-in only: delivers a push message, as the service does when one arrives or is tapped.</summary>
        public static void Deliver(IDictionary<string, string> data, bool notificationOpened)
        {
            string raw = Newtonsoft.Json.JsonConvert.SerializeObject(data ?? new Dictionary<string, string>());
            Deliver(new FirebaseMessage(data, notificationOpened, Encoding.UTF8.GetBytes(raw)));
        }

        /// <summary>Stand-in only: delivers the given message to MessageReceived.</summary>
        public static void Deliver(FirebaseMessage message)
        {
            var handler = MessageReceived;
            if (handler != null) handler(null, new MessageReceivedEventArgs(message));
        }
    }
}
