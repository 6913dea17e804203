/*
 * Builds a like summary from a parsed dictionary. Keys that are missing leave their property at 0.
 */
namespace com.calroRix.VkUnityPlugin
{
	public class VKLikes
	{
		public VKLikes ()
		{
		}

		public static VKLikes Deserialize(object likes) {
			var r = new VKLikes();
			// Every value must be boxed as long. Unboxing a boxed int or any other type throws
			// InvalidCastException. Each of the four keys is read independently, in any order.
			var dict = (System.Collections.Generic.Dictionary<string, object>)likes;
			object count;
			if (dict.TryGetValue("count", out count)) {
				r.count = (int)(long)count;
			}
			object user_likes;
			object can_like;
			object can_publish;
			if (dict.TryGetValue("can_publish", out can_publish)) {
				r.can_publish = (int)(long)can_publish;
			}
			if (dict.TryGetValue("user_likes", out user_likes)) {
				r.user_likes = (int)(long)user_likes;
			}
			if (dict.TryGetValue("can_like", out can_like)) {
				r.can_like = (int)(long)can_like;
			}

			return r;
		}

		public int count { get; set; }
		public int user_likes { get; set; }
		public int can_like { get; set; }
		public int can_publish { get; set; }
	}
}
