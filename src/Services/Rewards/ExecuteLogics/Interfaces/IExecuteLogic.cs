using Newtonsoft.Json.Linq;

namespace Services.Rewards.ExecuteLogics.Interfaces
{
    /// <summary>
    /// Applies one kind of reward element, found by its Name, to the player.
    /// </summary>
    public interface IExecuteLogic
    {
        string Name { get; }

        void Execute(JToken value);
    }
}
