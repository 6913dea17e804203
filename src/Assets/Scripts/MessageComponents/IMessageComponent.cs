/*
 * Contract for a table message component that is activated with a JSON payload and round, and
 * hidden, through an IInternalMessageSystem. It reports its type, owner, active and override
 * flags, and last activation round.
 */
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.MessageComponents
{
    public interface IMessageComponent
    {
        bool IsOverride { get; }
        bool IsActive { get; }
        TypeMessage Type { get; }
        int LastRoundActivate { get; }
        string Owner { get; set; }
        void Activate(IInternalMessageSystem messageSystem, JToken message, int round);
        void Hide(IInternalMessageSystem messageSystem);
    }
}
