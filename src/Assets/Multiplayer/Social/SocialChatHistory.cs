using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using System.Collections.Generic;
using UnityEngine;
using Extensions.Tasks;

namespace Assets.Multiplayer.Social
{
    /// <summary>
    /// Holds a chat's loaded history: participant ids, messages and paging numbers. MessagesCount
    /// is read live from the Messages list.
    /// </summary>
    public class SocialChatHistory
    {
        public int MessagesCount => Messages.Count;
        public List<string> UserIds { get; private set; }
        public List<ChatMessage> Messages { get; private set; }
        public int InitialPageNumber { get; set; }
        public int MinPageNumber { get; set; }
        public int MaxPageNumber { get; set; }
        public int PagesCount { get; private set; }


        public SocialChatHistory(int messagesCount, List<string> userIds, List<ChatMessage> messages,int page, int pagesCount)
        {
            UserIds = userIds;
            Messages = messages;
            InitialPageNumber = page;
            // The minimum and maximum start at the loaded page, so the range covers one page.
            // Their public setters let callers widen it as they load more pages.
            MinPageNumber = page;
            MaxPageNumber = page;
            PagesCount = pagesCount;
        }
    }
}
