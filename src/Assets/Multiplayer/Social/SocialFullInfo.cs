/*
 * Bundles five social lists into one object: friends, incoming and outgoing invites, blacklist and
 * chats. The constructor stores the given list references without copying, and the properties
 * cannot be reassigned from outside.
 */
using System.Collections.Generic;

namespace Assets.Multiplayer.Social
{
	public class SocialFullInfo
	{
		public SocialFullInfo(List<SocialPlayerInfo> friends,
		                      List<SocialInviteInfo> invitesIn,
		                      List<SocialPlayerInfo> invitesOut,
		                      List<SocialPlayerInfo> blackList,
		                      List<ChatBaseInfo> chats)
		{
			Friends = friends;
			InvitesIn = invitesIn;
			InvitesOut = invitesOut;
			BlackList = blackList;
			Chats = chats;
		}
		
		public List<SocialPlayerInfo> Friends { get; private set; }

		public List<SocialInviteInfo> InvitesIn { get; private set; }

		public List<SocialPlayerInfo> InvitesOut { get; private set; }

		public List<SocialPlayerInfo> BlackList { get; private set; }

		public List<ChatBaseInfo> Chats { get; private set; }
	}
}
