// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK): events are kept in memory instead of being sent.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>One recorded event: its kind ("design" or "business") and its fields.</summary>
        public class Event
        {
            public string Kind;
            public Dictionary<string, object> Fields;
        }

        private static readonly List<Event> _events = new List<Event>();

        public static bool Initialized { get; private set; }
        public static IList<Event> Events { get { return _events.AsReadOnly(); } }

        /// <summary>
        /// Only sets the flag in this stub, while the Unity SDK's Initialize also reads the game
        /// key and secret from the GameAnalytics settings asset.
        /// </summary>
        public static void Initialize() { Initialized = true; }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("design", new Dictionary<string, object> { { "eventId", eventName }, { "value", eventValue } });
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record("business", new Dictionary<string, object>
            {
                { "currency", currency }, { "amount", amount }, { "itemType", itemType }, { "itemId", itemId },
                { "cartType", cartType }, { "receipt", receipt }, { "signature", signature }
            });
        }

        private static void Record(string kind, Dictionary<string, object> fields)
        {
            if (!Initialized) throw new InvalidOperationException("GameAnalytics is not initialized");
            _events.Add(new Event { Kind = kind, Fields = fields });
        }
    }
}
