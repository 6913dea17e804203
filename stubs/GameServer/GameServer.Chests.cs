// Stand-in for the game server: chests, the item collections their parts fill (with the configs that describe them), and the hat a player puts on.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;

namespace StandIns
{
    public sealed partial class GameServer
    {
        private void AddChestHandlers()
        {
            OnSignedIn(MessageType.ReceiveChests, (s, m) => SendChests(s.Account, s.Account.Chests.Where(c => !c.IsOpened)));
            OnSignedIn(MessageType.OpenChest, (s, m) => Notice(s, m, () => OpenChest(s, (string)m["chestId"])));
            OnSignedIn(MessageType.GetProfileCollectionsInfo, (s, m) => s.Send(MessageType.GetProfileCollectionsInfo, new JObject { { "CollectionsInfo", CollectionsInfo(s.Account) } }));
            OnSignedIn(MessageType.SelectHat, ChangeHat);
        }

        /// <summary>Gives the player a chest of the alias (as a won game or a bought chest does) and tells him if he is online.</summary>
        public static ServerChest AddChest(ServerAccount account, string alias)
        {
            lock (Sync)
            {
                var chest = new ServerChest { Id = "chest" + State.NextId(), Alias = alias };
                account.Chests.Add(chest);
                SendChests(account, new[] { chest });
                return chest;
            }
        }

        private static void SendChests(ServerAccount account, IEnumerable<ServerChest> chests)
        {
            account.Session?.Send(MessageType.AddChest, new JObject { { "newChests", new JArray(chests.Select(c => new JObject { { "id", c.Id }, { "alias", c.Alias } })) } });
        }

        /// <summary>
        /// Opens one of the player's unopened chests: it holds as many parts as its alias gives (ChestParts), each the
        /// next piece the player lacks in the current collection, item by item; with none lacking, a piece comes again
        /// as a duplicate and pays its level's compensation in chips.
        /// </summary>
        private void OpenChest(Session session, string chestId)
        {
            var account = session.Account;
            var chest = account.Chests.FirstOrDefault(c => c.Id == chestId && !c.IsOpened);
            var current = CurrentCollection(account);
            var reply = new JObject { { "success", chest != null }, { "chestId", chestId ?? string.Empty }, { "currentCollection", current?.Name ?? string.Empty }, { "compensation", 0 }, { "parts", new JArray() } };
            if (chest == null)
            {
                reply["error"] = "not_found";
                session.Send(MessageType.OpenChest, reply);
                return;
            }
            chest.IsOpened = true;
            reply["alias"] = chest.Alias;
            int count, compensation = 0;
            _state.ChestParts.TryGetValue(chest.Alias, out count);
            var parts = (JArray)reply["parts"];
            for (int i = 0; i < count && current != null; i++)
            {
                var part = NextPart(account, current);
                parts.Add(part);
                compensation += (int)part["compensation"];
                if (!(bool)part["isDublicated"]) account.ItemParts[(string)part["itemId"]].Add((int)part["index"]);
            }
            reply["compensation"] = compensation;
            account.Chips += compensation;
            session.Send(MessageType.OpenChest, reply);
            if (compensation > 0) SendChips(account);
        }

        private JObject NextPart(ServerAccount account, ServerCollection collection)
        {
            foreach (var item in collection.Items)
            {
                HashSet<int> owned;
                if (!account.ItemParts.TryGetValue(item.Id, out owned)) account.ItemParts[item.Id] = owned = new HashSet<int>();
                var missing = Enumerable.Range(0, _state.ItemLevels[item.Level].Parts).Where(i => !owned.Contains(i)).ToList();
                if (missing.Count > 0)
                    return new JObject { { "collectionId", collection.Name }, { "itemId", item.Id }, { "index", missing[0] }, { "isDublicated", false }, { "compensation", 0 } };
            }
            var first = collection.Items[0];
            return new JObject { { "collectionId", collection.Name }, { "itemId", first.Id }, { "index", 0 }, { "isDublicated", true }, { "compensation", _state.ItemLevels[first.Level].Compensation } };
        }

        private bool IsComplete(ServerAccount account, ServerCollectionItem item)
        {
            HashSet<int> owned;
            return account.ItemParts.TryGetValue(item.Id, out owned) && owned.Count >= _state.ItemLevels[item.Level].Parts;
        }

        /// <summary>The first collection, in order, the player has not completed; the last one once all are.</summary>
        private ServerCollection CurrentCollection(ServerAccount account)
        {
            return _state.Collections.FirstOrDefault(c => !c.Items.All(i => IsComplete(account, i))) ?? _state.Collections.LastOrDefault();
        }

        /// <summary>The player's pieces of each collection, as the client's profile collections read them.</summary>
        private JObject CollectionsInfo(ServerAccount account)
        {
            var current = CurrentCollection(account);
            var collections = new JObject();
            foreach (var collection in _state.Collections)
            {
                var items = new JObject();
                foreach (var item in collection.Items.Where(i => account.ItemParts.ContainsKey(i.Id) && account.ItemParts[i.Id].Count > 0))
                    items[item.Id] = new JObject { { "parts", new JArray(account.ItemParts[item.Id].OrderBy(p => p)) }, { "complete", IsComplete(account, item) } };
                collections[collection.Name] = new JObject
                {
                    { "complete", collection.Items.All(i => IsComplete(account, i)) }, { "active", collection == current }, { "locked", false }, { "items", items }
                };
            }
            return new JObject { { "current", current?.Name ?? string.Empty }, { "collections", collections } };
        }

        /// <summary>Puts on a hat the player has completed (an empty item takes it off); any other is refused and the hat stays.</summary>
        private void ChangeHat(Session session, JObject message)
        {
            var account = session.Account;
            var itemId = (string)message["itemId"];
            if (string.IsNullOrEmpty(itemId)) { account.Hat = null; return; }
            var item = _state.Collections.Where(c => c.Name == (string)message["collectionId"]).SelectMany(c => c.Items).FirstOrDefault(i => i.Id == itemId && i.Type == "hat");
            if (item != null && IsComplete(account, item)) account.Hat = itemId;
            else Write("hat refused: " + itemId);
        }

        /// <summary>The collections' configs the client's ItemsCollectionsManager reads (ItemLevels, CollectionOrder, CollectionsInfo, BaseCollection) and the chests' (ChestTypes).</summary>
        private JObject CollectionConfigs()
        {
            var info = new JObject();
            foreach (var collection in _state.Collections)
                info[collection.Name] = new JObject
                {
                    { "title", collection.Name },
                    { "items", new JObject(collection.Items.Select(i => new JProperty(i.Id, new JObject { { "level", i.Level }, { "type", i.Type } }))) }
                };
            return new JObject
            {
                { "ItemLevels", new JArray { new JArray(_state.ItemLevels.Select(l => new JObject { { "parts", l.Parts }, { "compensation", l.Compensation } })) } },
                { "CollectionOrder", new JArray { new JArray(_state.Collections.Select(c => c.Name)) } },
                { "CollectionsInfo", new JArray(info) },
                { "BaseCollection", new JArray(new JObject { { "items", BaseCollectionItems() } }) },
                // The chests by alias with their parts, as the store's chests (named by their alias) describe themselves.
                { "ChestTypes", new JArray(new JObject(_state.ChestParts.Select(c => new JProperty(c.Key, new JObject { { "parts", c.Value }, { "type", "common" } })))) }
            };
        }
    }

    public sealed partial class GameServerState
    {
        /// <summary>The item collections in order: each item has a type (hat, smile...) and a level (an index into <see cref="ItemLevels"/>).</summary>
        public List<ServerCollection> Collections { get; } = new List<ServerCollection>
        {
            new ServerCollection("winter", new ServerCollectionItem("hat_winter", "hat", 0), new ServerCollectionItem("smile_snowman", "smile", 0))
        };
        /// <summary>Per item level: the pieces that make an item, and the chips a duplicate piece pays.</summary>
        public List<ServerItemLevel> ItemLevels { get; } = new List<ServerItemLevel> { new ServerItemLevel(4, 50) };
        /// <summary>How many parts a chest of each alias holds.</summary>
        public Dictionary<string, int> ChestParts { get; } = new Dictionary<string, int> { { "wooden", 4 }, { "golden", 8 } };
    }

    public sealed partial class ServerAccount
    {
        /// <summary>The pieces the player holds of each collection item, by item id.</summary>
        public Dictionary<string, HashSet<int>> ItemParts { get; } = new Dictionary<string, HashSet<int>>();
    }

    public sealed class ServerCollection
    {
        public ServerCollection(string name, params ServerCollectionItem[] items) { Name = name; Items = items.ToList(); }
        public string Name { get; }
        public List<ServerCollectionItem> Items { get; }
    }

    public sealed class ServerCollectionItem
    {
        public ServerCollectionItem(string id, string type, int level) { Id = id; Type = type; Level = level; }
        public string Id { get; }
        public string Type { get; }
        public int Level { get; }
    }

    public sealed class ServerItemLevel
    {
        public ServerItemLevel(int parts, int compensation) { Parts = parts; Compensation = compensation; }
        public int Parts { get; }
        public int Compensation { get; }
    }
}
