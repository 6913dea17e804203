/*
 * System message named ACTION_PLAYER whose Execute does nothing and which reports CanMessageNull
 * as false.
 */
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.UI.Views.Table.Activity.SmaileActivity.SystemMessages
{
	public class ActionPlayerMessage : ISystemMessage
	{
		public const string NAME = "ACTION_PLAYER";

		public string Name => NAME;

		public void Execute(string targetId, int round, JToken message)
		{
		}

		public bool CanMessageNull => false;
	}
}
