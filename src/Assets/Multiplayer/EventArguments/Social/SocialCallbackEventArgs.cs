/*
 * Parses a generic social callback into a success flag, an error object and a player id, on top of
 * the base Hash.
 */
using Assets.Multiplayer.Service;
using Newtonsoft.Json.Linq;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialCallbackEventArgs : EventArgsWithHash
    {
        public SocialCallbackEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            // The success value must be a boxed bool or the cast throws; a missing key leaves
            // IsSuccess false, and Error stays null unless the value is a JObject.
            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            if (data.ContainsKey("error")) Error = data["error"] as JObject;
            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
        }

        public bool IsSuccess { get; private set; }
        public JObject Error { get; private set; }

        public string PlayerId { get; private set; }
    }
}
