/*
 * Builds JSON text by chaining calls on a Newtonsoft JsonTextWriter that writes into an owned
 * StringBuilder. Open pushes the container kind onto a stack, and Close pops it to write the
 * matching end token, so nested objects and arrays close innermost first. BeginProperty writes a
 * name alone, and the next Open, WriteValue or WriteArray supplies its value. ToString returns the
 * text written so far and empties the buffer. Instance returns one shared object, so every caller
 * that uses it shares the same buffer and writer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Newtonsoft.Json;

namespace Assets.Scripts.Helpers
{
    public class FastJsonConstructor
    {
        /// <summary>
        /// Chooses the token Open writes; it is also pushed so Close knows which end token to
        /// write.
        /// </summary>
        public enum CloseOpen
        {
            Object,
            Array
        }

        /// <summary>
        /// Receives all output of _jsonWriter through the StringWriter that wraps it.
        /// </summary>
        private StringBuilder _stringBuilder;

        private JsonWriter _jsonWriter;
        /// <summary>
        /// Innermost open container is on top; created lazily on the first Open.
        /// </summary>
        private Stack<CloseOpen> _lastType;

        /// <summary>
        /// Shared by every caller of Instance; creating a new instance with the constructor gives a
        /// separate buffer and writer.
        /// </summary>
        private static readonly FastJsonConstructor _instance = new FastJsonConstructor();

        public FastJsonConstructor()
        {
            // 1024 is only the starting capacity; the builder grows as text is added.
            _stringBuilder = new StringBuilder(capacity: 1024);
            _jsonWriter = new JsonTextWriter(new StringWriter(_stringBuilder));
        }

        public static FastJsonConstructor Instance(bool forceClear = false)
        {
            if (forceClear)
            {
                // Setting Length to 0 drops the text but keeps the allocated capacity.
                _instance._stringBuilder.Length = 0;
            }
    
            return _instance;
        }


        #region Open, Close

        /// <summary>
        /// Example: Open(Object).WriteProperty("a",
        /// 1L).BeginProperty("b").Open(Array).WriteValue(true).Close().Close() produces
        /// {"a":1,"b":[true]}.
        /// </summary>
        public FastJsonConstructor Open(CloseOpen type)
        {
            if (_lastType == null)
            {
                _lastType = new Stack<CloseOpen>();
            }

            _lastType.Push(type);

            if (type == CloseOpen.Object)
            {
                _jsonWriter.WriteStartObject();
            }
            else
            {
                _jsonWriter.WriteStartArray();
            }

            return this;
        }

        public FastJsonConstructor Close()
        {
            var lastType = _lastType;

            // Close with nothing open writes no token and returns, so extra Close calls are
            // ignored.
            if (lastType == null || lastType.Count == 0)
            {
                return this;
            }

            // Popping the most recent Open ensures a Close ends the innermost container first.
            var type = lastType.Pop();

            if (type == CloseOpen.Object)
            {
                _jsonWriter.WriteEndObject();
            }
            else
            {
                _jsonWriter.WriteEndArray();
            }

            return this;
        }

        #endregion

        /// <summary>
        /// Writes only the name; a value must follow through WriteValue, WriteArray or Open before
        /// another property is written.
        /// </summary>
        public FastJsonConstructor BeginProperty(string value)
        {
            _jsonWriter.WritePropertyName(value);
      
            return this;
        }

        #region WriteProperty

        /// <summary>
        /// Each WriteProperty overload writes the name and its value in one step, so it belongs
        /// inside an open object.
        /// </summary>
        public FastJsonConstructor WriteProperty(string key, string value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteProperty(string key, long value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteProperty(string key, DateTime value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteProperty(string key, double value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteProperty(string key, float value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteProperty(string key, bool value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteProperty(string key, Guid value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        /// <summary>
        /// The value is passed to Newtonsoft's object overload; a null value is written as JSON
        /// null.
        /// </summary>
        public FastJsonConstructor WriteProperty(string key, object value)
        {
            _jsonWriter.WritePropertyName(key);
            _jsonWriter.WriteValue(value);
            return this;
        }

        #endregion

        #region WriteValues

        /// <summary>
        /// Each WriteValue overload writes a bare value, either as an array element or right after
        /// BeginProperty.
        /// </summary>
        public FastJsonConstructor WriteValue(string value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }


        public FastJsonConstructor WriteValue(long value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }


        public FastJsonConstructor WriteValue(double value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }


        public FastJsonConstructor WriteValue(float value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }


        public FastJsonConstructor WriteValue(bool value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteValue(DateTime value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteValue(Guid value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }

        public FastJsonConstructor WriteValue(object value)
        {
            _jsonWriter.WriteValue(value);
            return this;
        }

        #endregion

        #region WriteArray

        /// <summary>
        /// Each WriteArray overload writes its own start and end tokens without using the Open
        /// stack, so no Close follows it; an empty list gives [].
        /// </summary>
        public FastJsonConstructor WriteArray(IList<string> array)
        {
            _jsonWriter.WriteStartArray();
            for (int i = 0; i < array.Count; i++)
            {
                _jsonWriter.WriteValue(array[i]);
            }
            _jsonWriter.WriteEndArray();
            return this;
        }
        
        public FastJsonConstructor WriteArray(IList<int> array)
        {
            _jsonWriter.WriteStartArray();
            for (int i = 0; i < array.Count; i++)
            {
                _jsonWriter.WriteValue(array[i]);
            }
            _jsonWriter.WriteEndArray();
            return this;
        }
        
        public FastJsonConstructor WriteArray(IList<bool> array)
        {
            _jsonWriter.WriteStartArray();
            for (int i = 0; i < array.Count; i++)
            {
                _jsonWriter.WriteValue(array[i]);
            }
            _jsonWriter.WriteEndArray();
            return this;
        }

        public FastJsonConstructor WriteArray(IList<float> array)
        {
            _jsonWriter.WriteStartArray();
            for (int i = 0; i < array.Count; i++)
            {
                _jsonWriter.WriteValue(array[i]);
            }
            _jsonWriter.WriteEndArray();
            return this;
        }

        public FastJsonConstructor WriteArray(IList<double> array)
        {
            _jsonWriter.WriteStartArray();
            for (int i = 0; i < array.Count; i++)
            {
                _jsonWriter.WriteValue(array[i]);
            }
            _jsonWriter.WriteEndArray();
            return this;
        }

        public FastJsonConstructor WriteArray(IList<object> array)
        {
            // Each element goes through Newtonsoft's object overload, one value per item.
            _jsonWriter.WriteStartArray();

            for (int i = 0; i < array.Count; i++)
            {
                _jsonWriter.WriteValue(array[i]);
            }
            
            _jsonWriter.WriteEndArray();
            return this;
        }

        #endregion

        /// <summary>
        /// Returns the text and clears the buffer, so a second call with nothing written in between
        /// returns an empty string.
        /// </summary>
        public override string ToString()
        {
            var str = _stringBuilder.ToString();
            _stringBuilder.Length = 0;
            return str;
        }
    }
}
