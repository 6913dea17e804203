/*
 * Base of the social event argument classes: it reads the "mid" entry of a Response's data as the
 * Hash string, and Hash stays null when that entry is absent.
 */
using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class EventArgsWithHash : EventArgs
    {
        public EventArgsWithHash(Response response)
        {
            var data = response.Data;

            if (data.ContainsKey("mid")) Hash = data["mid"].ToString();
        }

        public string Hash { get; private set; }
    }
}
