/*
 * Turns VK API JSON responses into user profiles. Both list parsers read the "items" array of a
 * response and convert each element in order through ParseVkUser, which hands the JSON to
 * VkUser.Deserialize together with the requested avatar size.
 */
using Assets.Multiplayer.Service;
using Newtonsoft.Json.Linq;
using UnityEngine.SocialPlatforms;
using Assets.VkApiForMobile.Scripts.Models;
using VkUser = Assets.VkApiForMobile.Scripts.Models.VkUser;

namespace Assets.VkApiForMobile.Scripts.Helpers
{
	public static class VkResponseParser
	{
		public static IUserProfile[] ParseSharedVkUsers(JToken response, VkUser.LoadIcon loadIcon = VkUser.LoadIcon.None)
		{
			// A direct cast: a missing "items" key leaves jUsers null and fails at Count, and a
			// non-array value throws InvalidCastException.
			JArray jUsers = (JArray)response["items"];

			IUserProfile[] users = new IUserProfile[jUsers.Count];

			for (int i = 0; i < jUsers.Count; i++)
			{
				// VkUser is a struct, so each element is boxed when stored as IUserProfile.
				users[i] = ParseVkUser(jUsers[i], loadIcon);
			}

			return users;
		}

		public static VkUser[] ParseVkUsers(JToken response, VkUser.LoadIcon loadIcon = VkUser.LoadIcon.None)
		{
			JArray jUsers = response["items"].CastTo<JArray>();

			VkUser[] users = new VkUser[jUsers.Count];

			for (int i = 0; i < jUsers.Count; i++)
			{
				users[i] = ParseVkUser(jUsers[i], loadIcon);
			}

			return users;
		}

		public static VkUser ParseVkUser(JToken user, VkUser.LoadIcon loadIcon = VkUser.LoadIcon.None)
		{
			return VkUser.Deserialize(user, loadIcon);
		}
	}
}
