using Assets.VkApiForMobile.Scripts.Helpers;

namespace Assets.VkApiForMobile.Scripts.Requests.Api
{
	/// <summary>
	/// Relationships between users.
	/// 
	/// For more information see official vk documentation here:
	/// https://vk.com/dev/friends
	/// </summary>
	public static class Friends
	{
		private const string GroupUrl = "friends.";

		/// <summary>
		/// Returns a list of user's friends.
		/// </summary>
		/// <param name="userId">User Id.</param>
		/// <param name="order">Sort option.</param>
		/// <param name="nameCase">Desired padeg for user names (nom, gen, dat, acc, ins, abl). By default this nom (nominative).</param>
		/// <param name="count">Elements count.</param>
		/// <param name="offset">Response elements offset.</param>
		/// <param name="fields">
		/// A perennial fields that you need to return. Available values: 
		/// nickname, screen_name, sex, bdate (birthday), city, 
		/// country, timezone, photo, photo_medium, photo_big, 
		/// has_mobile, rate, contacts, education, online, counters.
		/// </param>
		/// <returns></returns>
		public static VkRequestModel Get(
			string userId,
			Order order,
			NameCase nameCase,
			int count = 5000,
			int offset = 0,
			params string[] fields)
		{
			const string method = "get";

			var req = VkHelper.
				GetGenerator(GroupUrl, method).
				AddParam("user_id", userId).
				AddParam("order", order.ToString()).
				AddParam("name_case", nameCase);

			// 5000 is treated as the default and is left out; values below it are sent, including
			// 0 and negatives.
			if (count < 5000)
			{
				req.AddParam("count", count);
			}

			// An offset of zero or less is left out.
			if (offset > 0)
			{
				req.AddParam("offset", offset);
			}

			if (fields != null && fields.Length > 0)
			{
				req.AddParam("fields", ",", fields);
			}

			// Only the short name "get" is passed to the model, unlike Apps, which passes the full
			// method name.
			return new VkRequestModel(req, method);
		}

		/// <summary>
		/// Sort type of method friends.get request.
		/// </summary>
		public enum Order
		{
			random,
			mobile,
			name,
		}
	}
}
