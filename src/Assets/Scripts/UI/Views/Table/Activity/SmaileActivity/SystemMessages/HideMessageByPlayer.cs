/*
 * System message model whose Name is compact JSON of the form {"TYPE":"HIDE_MESSAGE_BY_PLAYER"},
 * rebuilt on every read; it allows a null message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.UI.Views.Table.Activity.SmaileActivity.SystemMessages
{
	public class HideMessageByPlayer : IMessageModel
	{
		public const string NAME = "HIDE_MESSAGE_BY_PLAYER";
		public string Name => new JObject
		{
			{"TYPE", NAME}
		}.ToString(Formatting.None);
		public bool CanMessageNull => true;
		public TypeMessage Type => TypeMessage.SystemMessage;
	}
}
