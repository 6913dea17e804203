/*
 * Json.NET converter for a logic.Dictionary from player id to a flag: written as a JSON array of
 * small objects with PlayerId and NeedToStart, and read back from the same shape.
 */
using System;
using Assets.Multiplayer.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Extensions.JsonSerializers
{
    public class NeedToStartTimeoutSerializer : BaseCustomSerializer
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJson(writer, value, serializer);

            var timeout = (logic.Dictionary<string, bool>) value;

            writer.WriteStartArray();
            
            foreach (var pair in timeout)
            {
                // Each entry becomes its own object, e.g. {"PlayerId":"p1","NeedToStart":true}, in
                // the order the dictionary enumerates.
                writer.WriteStartObject();
                WriteValue("PlayerId", pair.Key);
                WriteValue("NeedToStart", pair.Value);
                writer.WriteEndObject();
            }

            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var jsonObject = JArray.Load(reader);

            var dictionary = new logic.Dictionary<string, bool>();

            foreach (var token in jsonObject)
            {
                // Each array item must carry PlayerId, since a missing one throws on ToString; the
                // flag is read through the ToBool helper.
                dictionary.Add(token["PlayerId"].ToString(), token["NeedToStart"].ToBool());
            }

            return dictionary;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(logic.Dictionary<string, bool>).IsAssignableFrom(objectType);
        }
    }
}
