/*
 * Contract for activating or hiding message components of one TypeMessage for an id; activation
 * also passes a round number and a JSON payload.
 */
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.GameTableCore.Systems
{
    public interface IInternalMessageSystem
    {
        void ActivateComponentsByType(string id, TypeMessage typeComponent, int round, JToken message);

        void HideComponentsByType(string id, TypeMessage typeComponent);
    }
}
