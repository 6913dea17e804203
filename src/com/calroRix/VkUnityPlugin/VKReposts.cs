/*
 * Builds a repost summary from a parsed dictionary. Keys that are missing leave their property at
 * 0.
 */
namespace com.calroRix.VkUnityPlugin
{
	public class VKReposts
	{
		public VKReposts ()
		{
		}

		public static VKReposts Deserialize(object reposts) {
			var r = new VKReposts();
			// Values must be boxed as long; a boxed int or any other type throws
			// InvalidCastException.
			var dict = (System.Collections.Generic.Dictionary<string, object>)reposts;
			object count;
			if (dict.TryGetValue("count", out count)) {
				r.count = (int)(long)count;
			}
			object user_reposted;
			if (dict.TryGetValue("user_reposted", out user_reposted)) {
				r.user_reposted = (int)(long)user_reposted;
			}

			return r;
		}

		public int count { get; set; }
		public int user_reposted { get; set; }
	}
}
