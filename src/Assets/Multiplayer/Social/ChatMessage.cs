/*
 * Holds one chat message with its sender, time, delivery status and text body. Equality and
 * ordering use only Time, so two messages with the same time count as equal whatever their text.
 */
using System;
using MessagePack;

namespace Assets.Multiplayer.Social
{
    public class ChatMessage : IEquatable<ChatMessage>, IComparable<ChatMessage>
    {
        public enum Status
        {
            sended,
            received
        }

        public ChatMessage(string id, string fromPlayerId, long time, Status status, Body body)
		{
			Id = id;
 			FromPlayerId = fromPlayerId;
 			Time = time;
			MessageStatus = status;
			MessageBody = body;
		}

		public string Id { get; private set; }
		public string FromPlayerId { get; private set; }
		public long Time { get; private set; }
		public Status MessageStatus { get; set; }
		public Body MessageBody { get; private set; }

        /// <summary>
        /// Wraps the message text, which is fixed at construction.
        /// </summary>
        public class Body
        {
            public Body(string text)
            {
                Text = text;
            }

            public string Text { get; private set; }
        }

        public bool Equals(ChatMessage other)
        {
            if (other == null)
            {
                return false;
            }
            return Time.Equals(other.Time);
        }

        public int CompareTo(ChatMessage comparePart)
        {
            // A null value means that this object is greater.
            if (comparePart == null)
                return 1;

            else
                return Time.CompareTo(comparePart.Time);
        }
    }
}
