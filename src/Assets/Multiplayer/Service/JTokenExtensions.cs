/*
 * Helpers that read values out of parsed server JSON. Typed readers go through Require, so a
 * missing or null value throws instead of becoming 0 or false, while IsNull lets the string and
 * defaulted readers turn the same cases into a fallback.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Multiplayer.Service
{
    /// <summary>
    /// Readers for server JSON. The number and bool readers accept the value as a JSON number,
    /// bool or string, and throw for a missing token unless a default is given. The string readers
    /// give null (or the default) for a missing token or a JSON null.
    /// </summary>
    public static class JTokenExtensions
    {
        public static T CastTo<T>(this JToken token) where T : JToken
        {
            return token as T;
        }

        private static bool IsNull(this JToken token)
        {
            // Covers a C# null, as for an absent key, as well as a JSON null or undefined value.
            return token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined;
        }

        public static string ToFastString(this JToken token, string defaultValue = null)
        {
            if (token.IsNull())
            {
                return defaultValue;
            }

            var value = token as JValue;
            if (value == null)
            {
                return token.ToString(Formatting.None);
            }

            // Strings come back without quotes, objects and arrays as compact JSON, other values
            // in invariant culture: 1.5 gives "1.5" and true gives "True".
            return value.Type == JTokenType.String
                ? (string)value.Value
                : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }

        public static JToken TryGetByPath(this JToken token, params string[] path)
        {
            foreach (var key in path)
            {
                var obj = token as JObject;
                // After a missing key or a non-object step every later step gives null: for
                // {"a":{"b":1}}, path a,b gives 1 and a,b,c gives null.
                token = obj == null ? null : obj[key];
            }

            return token;
        }

        public static string SelfToString(this JToken token)
        {
            return token.ToFastString();
        }

        public static int ToInt(this JToken token)
        {
            return (int)Require(token);
        }

        public static long ToLong(this JToken token)
        {
            return (long)Require(token);
        }

        public static double ToDouble(this JToken token)
        {
            return (double)Require(token);
        }

        public static bool ToBool(this JToken token)
        {
            var value = Require(token);
            if (value.Type == JTokenType.String)
            {
                // A trimmed integer string is true unless it is 0, so " 2 " is true; other text
                // goes to bool.Parse, which takes only true or false in any letter case.
                var text = ((string)value).Trim();
                int number;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    return number != 0;
                }

                return bool.Parse(text);
            }

            return (bool)value;
        }

        public static bool ToBool(this JToken token, bool defaultValue)
        {
            // Only absence falls back to the default; a present but unreadable value still throws.
            return token.IsNull() ? defaultValue : token.ToBool();
        }

        private static JToken Require(JToken token)
        {
            if (token.IsNull())
            {
                throw new ArgumentNullException("token", "JSON value is missing");
            }

            return token;
        }
    }
}
