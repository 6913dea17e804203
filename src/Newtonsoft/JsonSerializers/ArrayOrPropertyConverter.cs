/*
 * Json.NET converter that reads either a JSON array or a single value into a T[]. An array is
 * converted element by element. Any other token becomes an array with one element. WriteJson has
 * an empty body.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.JsonSerializers
{
    public class ArrayOrPropertyConverter<T> : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loads the whole current token, whether it is an array, an object or a primitive, so
            // the reader moves past it.
            var jsonValue = JToken.Load(reader);
            T[] result;
            if (jsonValue is JArray)
            {
                JArray data = jsonValue as JArray;
                result = new T[data.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    // Each element is converted on its own with default settings, not with the
                    // serializer passed in.
                    result[i] = data[i].ToObject<T>();
                }
            }
            else
            {
                // Example, with T an object type: {"a":1} gives an array of length 1, while
                // [{"a":1},{"a":2}] gives length 2.
                result = new []
                {
                    jsonValue.ToObject<T>()
                };
            }
            return result;
        }

        public override bool CanConvert(Type objectType)
        {
            // Only claims T[], since ReadJson always returns T[].
            return typeof(T[]).IsAssignableFrom(objectType);
        }
    }
}
