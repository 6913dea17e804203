/*
 * Describes an added friend by a player id, a name and an avatar string; each is set only if its
 * key is present.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialFriendAddedEventArgs : EventArgsWithHash
    {
        public SocialFriendAddedEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
            // The VkName and VkAvatar properties take the ToString text of the "socialName" and
            // "avatar" keys.
            if (data.ContainsKey("socialName")) VkName = data["socialName"].ToString();
            if (data.ContainsKey("avatar")) VkAvatar = data["avatar"].ToString();
        }

        public string PlayerId { get; private set; }
        public string VkName { get; private set; }
        public string VkAvatar { get; private set; }
    }
}
