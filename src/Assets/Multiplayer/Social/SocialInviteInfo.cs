/*
 * Pairs an invite's player with its state; the state stays changeable while the player info is
 * fixed.
 */
namespace Assets.Multiplayer.Social
{
	public class SocialInviteInfo
	{
		public enum InviteState
		{
			Received,
			Accepted,
			Declined,
		}

		public SocialInviteInfo(SocialPlayerInfo playerInfo, InviteState state)
		{
			PlayerInfo = playerInfo;
			State = state;
		}
		
		public SocialPlayerInfo PlayerInfo { get; private set; }
		
		public InviteState State { get; set; }
		
	}
}
