/*
 * Carries only a player id from an online status notice, plus the base Hash; PlayerId is null when
 * the key is missing.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialOnlineStatusEventArgs : EventArgsWithHash
    {
        public SocialOnlineStatusEventArgs(Response response) : base(response)
        {
            var data = response.Data;
            
            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
        }

        public string PlayerId { get; private set; }
    }
}
