/*
 * Builds a post source record from a parsed dictionary of strings. Keys that are missing leave
 * their property null.
 */
namespace com.calroRix.VkUnityPlugin
{
	public class VKPostSource
	{
		public VKPostSource ()
		{
		}

		public static VKPostSource Deserialize(object in_data) {
			var r = new VKPostSource();
			// Each value must be a string or null; any other type throws InvalidCastException on
			// the cast.
			var dict = (System.Collections.Generic.Dictionary<string, object>)in_data;
			object platform;
			if (dict.TryGetValue("platform", out platform)) {
				r.platform = (string)platform;
			}
			object type;
			if (dict.TryGetValue("type", out type)) {
				r.type = (string)type;
			}
			object data;
			if (dict.TryGetValue("data", out data)) {
				r.data = (string)data;
			}
			return r;
		}

		public string platform { get; set; }
		public string type { get; set; }
		public string data { get; set; }
	}
}
