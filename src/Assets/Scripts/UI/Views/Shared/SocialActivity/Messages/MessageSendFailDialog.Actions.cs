using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
	/// <summary>
	/// The dialog's two answers. A message whose sending failed is not kept in the chat history,
	/// and its text stays in the chat's input field, so the player can send it again from there.
	/// </summary>
	internal partial class MessageSendFailDialog
	{
		/// <summary>
		/// Re-reads the social data from the server, so a message that did reach the server shows
		/// as sent, then closes.
		/// </summary>
		private void OnSendAgainButtonClick()
		{
			if (InstanceBase<SocialModel>.IsInitialized)
			{
				SocialModel.Instance.ValidateCachedData();
			}

			Close();
		}

		/// <summary>
		/// Drops the failed message: nothing of it is stored, so closing the dialog is all it takes.
		/// </summary>
		private void OnDeleteButtonClick()
		{
			Close();
		}
	}
}
