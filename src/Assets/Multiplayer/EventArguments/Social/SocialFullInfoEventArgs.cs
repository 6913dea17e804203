/*
 * Parses a full social info reply into a success flag and a SocialFullInfo object.
 */
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialFullInfoEventArgs : EventArgsWithHash
    {
        public SocialFullInfoEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            // FullInfo is null when the "social" key is absent or its value is not a
            // SocialFullInfo, whatever IsSuccess says.
            if (data.ContainsKey("social")) FullInfo = data["social"] as SocialFullInfo;
        }

        public bool IsSuccess { get; private set; }

        public SocialFullInfo FullInfo { get; private set; }
    }
}
