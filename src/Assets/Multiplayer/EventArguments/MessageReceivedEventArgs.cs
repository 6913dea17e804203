/*
 * Carries one received message, either as raw text or as a parsed JSON token.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Assets.Multiplayer.EventArguments
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Leaves Message null, just as the string constructor leaves JMessage null, so handlers
        /// must check which property was filled.
        /// </summary>
        public MessageReceivedEventArgs(JToken message)
        {
            JMessage = message;
        }

        public string Message { get; private set; }
        public JToken JMessage { get; private set; }
    }
}
