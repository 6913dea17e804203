/*
 * Serializes an element's parameters as a JSON object. Suit=Hearts and Value=10 give an object
 * with "Suit": "Hearts" and "Value": "10". Null parameters give an empty string.
 */
using Newtonsoft.Json.Linq;

namespace logic
{
	static class ElementExtensions
	{
		public static string ToJson(this model.Element element)
		{
			if (element.Parameters == null)
				return string.Empty;

			JObject paramsJsonObj = new JObject();

			foreach (var p in element.Parameters)
			{
				paramsJsonObj.Add(new JProperty(p.Key, p.Value));
			}

			return paramsJsonObj.ToString();
		}
	}
}
