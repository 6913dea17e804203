/*
 * Named system message executed with target id, round and JSON payload, flagging whether that
 * payload may be null.
 */
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.UI.Views.Table.Activity.SmaileActivity.SystemMessages
{
    public interface ISystemMessage
    {
        string Name { get; }
        void Execute(string targetId, int round, JToken message);
        bool CanMessageNull { get; }
    }
}
