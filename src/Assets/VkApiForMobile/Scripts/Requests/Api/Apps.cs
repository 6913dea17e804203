using Assets.VkApiForMobile.Scripts.Helpers;
using UnityEngine;

namespace Assets.VkApiForMobile.Scripts.Requests.Api
{
	/// <summary>
	/// Social web and mobile apps.
	/// 
	/// For more information see official vk documentation here:
	/// https://vk.com/dev/apiRequest
	/// </summary>
	public static class Apps
	{
		private const string GroupUrl = "apps.";

		/// <summary>
		/// Gets a list of friends which request the current user in for playing the application.
		/// </summary>
		/// <param name="extended">Unused.</param>
		/// <param name="count">Friends count.</param>
		/// <param name="offset">Element number index.</param>
		/// <param name="type">Request type.</param>
		/// <param name="userFields">Users fields.</param>
		/// <returns>Response object type: Json.</returns>
		public static VkRequestModel GetFriendsList(
			bool extended = true, 
			int count = 20, 
			int offset = 0, 
			RequestType type = RequestType.invite, 
			params string[] userFields)
		{
			// The parameter order matters only for how the query reads; each value is appended
			// without encoding.
			var req = VkHelper.
				GetGenerator(GroupUrl, "getFriendsList").
				AddParam("extended", extended.ToInt()).
				AddParam("count", count).
				AddParam("offset", offset).
				AddParam("type", type);

			// The fields are joined with commas; null or an empty array leaves the parameter out.
			if (userFields != null && userFields.Length > 0)
			{
				req.AddParam("fields", ',', userFields);
			}

			// The second argument is the full method name here, while Friends and Groups pass only
			// the short name.
			return new VkRequestModel(req, "apps.getFriendsList");
		}

		/// <summary>
		/// Returns users with the greatest number of points earned in current application. 
		/// 
		/// Access for running implementations of the games is possible using the "access token" anyone.
		/// Access to developer is possible using the own "access token" and application id with which the developer is logged in. 
		/// If you omit this id from a request, then answer it will return leaders of the current applications. 
		/// If you can't be username with your token (can request only) - 0 is returned in the id field. 
		/// You can also leave the fields id or name clean, but not both together.
		/// </summary>
		/// <param name="type">Type of rating to get.</param>
		/// <param name="global">Get a global rating</param>
		/// <param name="extended">Returns extended information on users and friends. If the global parameter is set to '1', the friends field is ignored.</param>
		/// <returns>Response object type: Json.</returns>
		public static VkRequestModel GetLeaderboard(GetLeaderboardType type, bool global = true, bool extended = false)
		{
			// All three parameters are always sent, so server defaults never apply.
			var req = VkHelper.GetGenerator(GroupUrl, "getLeaderboard").
				AddParam("type", type).
				AddParam("global", global.ToInt()).
				AddParam("extended", extended.ToInt());

			return new VkRequestModel(req, "apps.getLeaderboard");
		}

		/// <summary>
		/// Returns user scores in the game.
		/// </summary>
		/// <param name="userId">User unique id.</param>
		/// <returns>Response object type: Integer.</returns>
		public static VkRequestModel GetScore(int userId)
		{
			var req = VkHelper.
				GetGenerator(GroupUrl, "getScore").
				AddParam("user_id", userId);

			return new VkRequestModel(req, "apps.getScore");
		}

		/// <summary>
		/// Sends a request to another user in an app that uses VK authorization (for requests from the versions 5.14 and below). 
		/// Please note that you can send a notification for the current user, for example, to give him an opportunity to share the record with friends.
		/// The structure of the service information is defined by the address parameter.
		/// This method can only be used by Standalone applications.
		/// </summary>
		/// <param name="userId">User id.</param>
		/// <param name="message">Request text (up to 255 characters).</param>
		/// <param name="name">Unknown</param>
		/// <param name="type">Request type.</param>
		/// <param name="key">Unknown</param>
		/// <param name="separate">Unknown</param>
		/// <returns>Response object type: Integer. Returns 1 if successful.</returns>
		public static VkRequestModel SendRequest(
			string userId,
			string message,
			string name,
			RequestType type = RequestType.request, 
			string key = null, 
			bool separate = false)
		{
			// The text and name are appended without URL encoding, so spaces, '&' or '=' in them
			// would break the query.
			var req = VkHelper.
				GetGenerator(GroupUrl, "sendRequest").
				AddParam("user_id", userId).
				AddParam("text", message).
				AddParam("type", type).
				AddParam("name", name).
				AddParam("separate", separate.ToInt());

			// The key is sent only when it is not empty; separate is always sent as '1' or '0'.
			if (!string.IsNullOrEmpty(key))
			{
				req.AddParam("key", key);
			}

			return new VkRequestModel(req, "apps.sendRequest");
		}

		/// <summary>
		/// Get leaderboard type request param value.
		/// </summary>
		public enum GetLeaderboardType
		{
			/// <summary>
			/// Rating by level. Returned parameters: level.
			/// </summary>
			level,

			/// <summary>
			/// Rating by game score. Returned parameters are points.
			/// </summary>
			points,

			/// <summary>
			/// Rating by reputation. Returned parameters — score and levels.
			/// </summary>
			score,
		}

		/// <summary>
		/// Game request type.
		/// </summary>
		public enum RequestType
		{
			/// <summary>
			/// The member names are sent as the literal values, so renaming them changes the
			/// request.
			/// </summary>
			invite,
			request
		}
	}
}
