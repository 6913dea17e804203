// Stand-in for the game server: the base collection every player holds (its emotes and phrases), as the collections' configs hand it to the client.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed partial class GameServer
    {
        /// <summary>The configs' BaseCollection: the items every player holds, by id with their type.</summary>
        private JObject BaseCollectionItems()
        {
            return new JObject(_state.BaseItems.Select(i => new JProperty(i.Id, new JObject { { "type", i.Type } })));
        }
    }

    public sealed partial class GameServerState
    {
        /// <summary>The base collection's items (a smile "smile_NAME_SKIN", a phrase of type "text"), held by every player.</summary>
        public List<ServerCollectionItem> BaseItems { get; } = new List<ServerCollectionItem>();
    }
}
