/*
 * Json.NET converter for Element: writes its Parameters as one flat JSON object of named values,
 * and reads such an object back into a string dictionary handed to the Element constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using model;


namespace Extensions.JsonSerializers
{
    public class ElementSerializer : BaseCustomSerializer
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJson(writer, value, serializer);

            var element = (Element)value;

            writer.WriteStartObject();
            foreach (var pair in element.Parameters)
            {
                // Each value goes through WriteValue, which serializes it as its static type.
                WriteValue(pair.Key, pair.Value);
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // The whole object is read as a logic.Dictionary of string to string, so every value
            // comes back as text.
            var stroke = jsonObject.ToObject<logic.Dictionary<string, string>>();
            return new Element(stroke);
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Element).IsAssignableFrom(objectType);
        }
    }
}
