using Assets.VkApiForMobile.Scripts.Helpers;

namespace Assets.VkApiForMobile.Scripts.Requests.Api
{
	/// <summary>
	/// Information about groups.
	/// 
	/// For more information see official vk documentation here:
	/// https://vk.com/dev/groups
	/// </summary>
	public static class Groups
	{
		private const string GroupUrl = "groups.";

		/// <summary>
		/// Returns information specifying whether a user is a member of a community.
		/// </summary>
		/// <param name="groupId">ID or screen name of the community.</param>
		/// <param name="userId">User ID.</param>
		/// <param name="extended">
		/// True — to return an extended response with additional fields and values ("Is member", "Is admin", "Is invited", "Is approved"). 
		/// False — to return an integer with information about whether the user is a member of the community 
		/// (1 — is a member, 0 — not a member)
		/// </param>
		/// <returns></returns>
		public static VkRequestModel IsMember(int groupId, string userId, bool extended = false)
		{
			const string method = "isMember";

			var req = VkHelper.GetGenerator(GroupUrl, method).
				AddParam("group_id", groupId).
				AddParam("user_id", userId).
				AddParam("extended", extended ? 1 : 0);

			return new VkRequestModel(req, method);
		}

		/// <summary>
		/// Returns information specifying whether the specified user is a member of a community or not.
		/// </summary>
		/// <param name="groupId">ID or screen name of the community.</param>
		/// <param name="usersId">User IDs.</param>
		/// <returns></returns>
		public static VkRequestModel IsMember(int groupId, string[] usersId)
		{
			const string method = "isMember";

			var req = VkHelper.GetGenerator(GroupUrl, method).
				AddParam("group_id", groupId).
				AddParam("user_ids", ',', usersId);

			return new VkRequestModel(req, method);
		}

		/// <summary>
		/// With this method you can join the group or public page, and also confirm your participation in an event.
		/// </summary>
		/// <param name="groupId">ID or screen name of the community.</param>
		/// <returns></returns>
		public static VkRequestModel Join(int groupId)
		{
			const string method = "join";

			var req = VkHelper.GetGenerator(GroupUrl, method).
				AddParam("group_id", groupId);

			// groupId is an int, so a community screen name cannot be passed even though the
			// parameter text allows it.
			return new VkRequestModel(req, method);
		}
	}
}
