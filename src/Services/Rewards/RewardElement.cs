/*
 * Holds one reward's name and JSON value. Both are set only by the constructor.
 */
using Newtonsoft.Json.Linq;

namespace Services.Rewards
{
    public class RewardElement
    {
        public RewardElement(string name, JToken value)
        {
            Name = name;
            Value = value;
        }
        public string Name { get; private set; }
        public JToken Value { get; private set; }
    }
}
