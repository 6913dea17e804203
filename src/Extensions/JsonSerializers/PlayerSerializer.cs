/*
 * Json.NET converter for Player. Writing leaves out null or empty strings and null collections so
 * the object stays small, but always writes RoomIndex. Reading builds the Player from Id and Name,
 * sets RoomIndex, then copies Avatars into the player's own collection.
 */
using System;
using Assets.Multiplayer.Service;
using model;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Extensions.JsonSerializers
{
    public class PlayerSerializer : BaseCustomSerializer
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJson(writer, value, serializer);

            var player = (Player) value;

            writer.WriteStartObject();

            // Null and empty strings are skipped, so a Player with no name yields no Name property
            // at all.
            if (!string.IsNullOrEmpty(player.Id))
            {
                WriteValue("Id", player.Id);
            }

            if (!string.IsNullOrEmpty(player.Name))
            {
                WriteValue("Name", player.Name);
            }

            if (!string.IsNullOrEmpty(player.State))
            {
                WriteValue("State", player.State);
            }

            // Collections are written only when not null, through the WriteValue overload that
            // matches their static type.
            if (player.Roles != null)
            {
                WriteValue("Roles", player.Roles);
            }

            if (player.Zones != null)
            {
                WriteValue("Zones", player.Zones);
            }

            if(!string.IsNullOrEmpty(player.GameId))
            {
                WriteValue("GameId", player.GameId);
            }

            if (player.Avatars != null)
            {
                WriteValue("Avatars", player.Avatars);
            }

            // RoomIndex has no guard, so every written object carries it, matching the unchecked
            // read in ReadJson.
            WriteValue("RoomIndex", player.RoomIndex);

            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);

            // Id must be present, as a missing one throws on ToString; Name may be left out, as
            // WriteJson leaves out an empty one. Only Id, Name, RoomIndex and Avatars are read
            // back; State, Roles, Zones and GameId are not.
            var player = new Player(jsonObject["Id"].ToString(), jsonObject["Name"]?.ToString())
            {
                RoomIndex = jsonObject["RoomIndex"].ToInt()
            };

            var avatars = jsonObject["Avatars"];
            if (avatars != null)
            {
                // Avatars may arrive as a JSON string holding an object, e.g. "{\"a\":\"b\"}";
                // parsing it first lets both forms convert to the same dictionary.
                if (avatars.Type == JTokenType.String)
                {
                    avatars = JObject.Parse(avatars.ToString());
                }

                var dict = avatars.ToObject<System.Collections.Generic.Dictionary<string, string>>();
                if (dict != null)
                {
                    // Entries are added to the Avatars collection the new Player already holds
                    // instead of replacing that collection.
                    var avts = player.Avatars;
                    foreach (var pair in dict)
                    {
                        avts.Add(pair.Key, pair.Value);
                    }
                }
            }

            return player;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Player).IsAssignableFrom(objectType);
        }
    }
}
