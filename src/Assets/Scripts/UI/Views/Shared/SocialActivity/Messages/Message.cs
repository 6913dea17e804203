/*
 * Base chat bubble: sets the message text and the formatted time. Each bubble reuses one
 * StringBuilder for the time string.
 */
using System.Text;
using Assets.Multiplayer.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
	internal class Message : MonoBehaviour
	{
		[SerializeField]
		private Text _messageLabel;

		[SerializeField]
		private Text _timeLabel;

		[SerializeField]
		public HorizontalLayoutGroup layout;

		private readonly StringBuilder _stringBuilder = new StringBuilder();

		protected void Repaint(ChatMessage message, string chatId)
		{
			_messageLabel.text = message.MessageBody.Text;
			_timeLabel.text = SocialTools.GetTimeString(message.Time, _stringBuilder);
		}

		/// <summary>
		/// Sums only the vertical padding. For example, top 10 and bottom 12 give 22.
		/// </summary>
		public virtual float GetHeightOfStaticObjects()
		{
			return layout.padding.bottom + layout.padding.top;
		}
	}
}
