/*
 * Bubble for incoming messages. It has no extra state, and interlocutorId is ignored.
 */
using Assets.Multiplayer.Social;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
	internal class MessageReceived : Message
	{
		public void Repaint(ChatMessage message, string interlocutorId, string chatId)
		{
			Repaint(message, chatId);
		}

		public override float GetHeightOfStaticObjects()
		{
			return base.GetHeightOfStaticObjects();
		}
	}
}
