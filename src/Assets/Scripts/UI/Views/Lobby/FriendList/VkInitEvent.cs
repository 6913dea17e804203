using System;

namespace Assets.Scripts.UI.Views.Lobby.FriendList
{
	/// <summary>
	/// Raised when the VK sign-in state is checked, carrying whether VK is signed in.
	/// </summary>
	public class VkInitEvent : EventArgs
	{
		public VkInitEvent(bool isAuthenticated)
		{
			IsAuthenticated = isAuthenticated;
		}

		public bool IsAuthenticated { get; private set; }
	}
}
