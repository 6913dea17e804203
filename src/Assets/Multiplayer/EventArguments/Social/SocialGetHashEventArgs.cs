/*
 * Adds only a success flag to the base Hash; the flag defaults to false when "success" is missing.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialGetHashEventArgs : EventArgsWithHash
    {
        public SocialGetHashEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
        }

        public bool IsSuccess { get; private set; }
    }
}
