using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Rewards
{
    /// <summary>
    /// A reward as the server sends it: one element per property of the reward object, in order.
    /// A null reward has no elements.
    /// </summary>
    public class RewardObject
    {
        public RewardObject(JObject reward)
        {
            Elements = reward == null
                ? new RewardElement[0]
                : reward.Properties().Select(property => new RewardElement(property.Name, property.Value)).ToArray();
        }

        public RewardElement[] Elements { get; private set; }

        public bool HaveElement(string name)
        {
            return Elements.Any(element => element.Name == name);
        }

        /// <summary>
        /// The value of the named element, or null when the reward has none.
        /// </summary>
        public JToken GetElementValue(string name)
        {
            RewardElement element = Elements.FirstOrDefault(e => e.Name == name);
            return element != null ? element.Value : null;
        }
    }
}
