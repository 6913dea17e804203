/*
 * Summarises one chat: counts, flags, its last message and the other player's id. Equality and
 * ordering both look only at LastMessage.Time, so both sides need a non-null LastMessage. Two
 * different chats whose last messages share a time count as equal.
 */
using System;

namespace Assets.Multiplayer.Social
{
    public class ChatBaseInfo : IEquatable<ChatBaseInfo>, IComparable<ChatBaseInfo>
    {
        public ChatBaseInfo(string id, int messagesCount, int unreadCount, bool isBlocked, bool isHidden, ChatMessage lastMessage, string playerId)
        {
            Id = id;
            MessagesCount = messagesCount;
            UnreadCount = unreadCount;
            IsBlocked = isBlocked;
            IsHidden = isHidden;
            LastMessage = lastMessage;
            PlayerId = playerId;
        }

        public string Id { get; private set; }
        public int MessagesCount { get; set; }
        public int UnreadCount { get; set; }
        public bool IsBlocked { get; private set; }
        public bool IsHidden { get; set; }
        public ChatMessage LastMessage { get; set; }
        public string PlayerId { get; private set; }

        public bool Equals(ChatBaseInfo other)
        {
            if (other == null)
            {
                return false;
            }
            return LastMessage.Time.Equals(other.LastMessage.Time);
        }

        /// <summary>
        /// The order is reversed, so sorting puts the most recent chat first. Example: times 100
        /// and 200 give 200.CompareTo(100) = 1, so the chat at 100 sorts after the one at 200.
        /// </summary>
        public int CompareTo(ChatBaseInfo comparePart)
        {
            // A null value means that this object is greater.
            if (comparePart == null)
                return 1;

            else
                return comparePart.LastMessage.Time.CompareTo(LastMessage.Time);
        }
    }
}
