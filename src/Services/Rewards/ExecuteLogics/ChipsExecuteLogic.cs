/*
 * Handles a "chips" reward by adding its value to the player's stored chip count and passing the
 * total to the lobby.
 */
using Assets.Multiplayer.Service;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Services.Rewards.ExecuteLogics.Interfaces;

namespace Services.Rewards.ExecuteLogics
{
    public class ChipsExecuteLogic : IExecuteLogic
    {
        public string Name => "chips";

        public void Execute(JToken value)
        {
            InstanceBase<LobbyManager>.Execute(() =>
                {
                    // The total is the stored chips plus the reward value, so 100 chips and a
                    // value of 50 give 150.
                    InstanceBase<LobbyManager>.Instance.UpdateChipsAmount(
                    PlayerDataStorage.Chips +
                    value.ToInt());
                });
            
        }
    }
}
