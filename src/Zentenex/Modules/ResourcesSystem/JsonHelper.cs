/*
 * Parses text into a Json.NET JObject, throwing on text that is not a JSON object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zentenex.Modules.ResourcesSystem
{
    static class JsonHelper
    {
        public static JObject LoadData(string text)
        {
            return JObject.Parse(text);
        }
    }
}
