using Assets.Scripts.UI.Views.Shared.EventSystem;

namespace Assets.Scripts.UI.Views.Lobby.FriendList
{
	/// <summary>
	/// The lobby's screen of VK friends, opened from the lobby once VK is signed in; it lists the
	/// friends as the social screen's full VK list does.
	/// </summary>
	public class FriendsActivity : FriendsListVKActivity
	{
	}
}
