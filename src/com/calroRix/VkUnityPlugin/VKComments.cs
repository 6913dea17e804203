/*
 * Builds a comment summary from a parsed dictionary. Keys that are missing leave their property at
 * 0.
 */
namespace com.calroRix.VkUnityPlugin
{
	public class VKComments
	{
		public VKComments ()
		{
		}

		public static VKComments Deserialize(object comments) {
			var r = new VKComments();
			// Both values must be boxed as long; a boxed int or any other type throws
			// InvalidCastException when unboxed.
			var dict = (System.Collections.Generic.Dictionary<string, object>)comments;
			object count;
			if (dict.TryGetValue("count", out count)) {
				r.count = (int)(long)count;
			}
			object can_post;
			if (dict.TryGetValue("can_post", out can_post)) {
				r.can_post = (int)(long)can_post;
			}
			return r;
		}

		public int count { get; set; }
		public int can_post { get; set; }
	}
}
