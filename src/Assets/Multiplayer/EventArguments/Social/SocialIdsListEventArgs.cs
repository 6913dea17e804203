/*
 * Parses a reply that lists player ids, together with a success flag.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialIdsListEventArgs : EventArgsWithHash
    {
        public SocialIdsListEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            // The "playerIds" value is expected to be a string array; its elements are copied into
            // a fresh list, and Ids stays null when the key is missing.
            if (data.ContainsKey("playerIds"))
            {
                var array = data["playerIds"] as string[];
                Ids = new List<string>(array);
            }
        }

        public bool IsSuccess { get; private set; }

        public List<string> Ids { get; private set; }
    }
}
