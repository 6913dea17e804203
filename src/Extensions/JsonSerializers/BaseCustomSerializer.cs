/*
 * Base for Json.NET converters that keeps the writer and serializer passed to WriteJson so
 * subclasses can emit named properties with short WriteValue calls. A subclass override must call
 * base.WriteJson before using the helpers, since they read these stored fields. Dictionaries
 * become JSON objects keyed by each key's string form, and collections become arrays whose items
 * go through the serializer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Extensions.JsonSerializers
{
    public abstract class BaseCustomSerializer : JsonConverter
    {
        /// <summary>
        /// Shared by all the helpers; each WriteJson call replaces both fields, so they point at
        /// the writer of the latest call.
        /// </summary>
        private JsonWriter _writer;
        private JsonSerializer _serializer;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            _writer = writer;
            _serializer = serializer;
        }

        protected void WriteValue<T>(string name, T value)
        {
            _writer.WritePropertyName(name);
            _serializer.Serialize(_writer, value, typeof(T));
        }

        protected void WriteValue<TKey, TValue>(string name, Dictionary<TKey, TValue> dic)
        {
            _writer.WritePropertyName(name);
            _writer.WriteStartObject();
            foreach (var pair in dic)
            {
                // Keys are turned into names with ToString, so an int key 5 becomes property "5".
                WriteValue(pair.Key.ToString(), pair.Value);
            }
            _writer.WriteEndObject();
        }

        protected void WriteValue<TValue>(string name, Dictionary<string, TValue> dic)
        {
            _writer.WritePropertyName(name);
            _writer.WriteStartObject();
            foreach (var pair in dic)
            {
                WriteValue(pair.Key, pair.Value);
            }
            _writer.WriteEndObject();
        }

        protected void WriteValue<T>(string name, ICollection<T> array)
        {
            _writer.WritePropertyName(name);
            _writer.WriteStartArray();
            foreach (var value in array)
            {
                _serializer.Serialize(_writer, value, typeof(T));
            }
            _writer.WriteEndArray();
        }
        
    }
}
