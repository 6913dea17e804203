/*
 * Reads a user id and two flags, one marking a bad avatar and one a bad nickname, from a raw data
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace Assets.Multiplayer.EventArguments
{
    public class UpdateAbusedEventArgs : EventArgs
    {
        public UpdateAbusedEventArgs(Dictionary<string, object> data)
        {
            // Unlike the Response-based classes, this constructor checks no keys: a missing "Id",
            // "Avatar" or "Name" makes the indexer throw KeyNotFoundException, and the "Name" key
            // sets BadNickname.
            UserId = (string) data["Id"];
            BadAvatar = (bool) data["Avatar"];
            BadNickname = (bool) data["Name"];
        }

        public string UserId { get; private set; }
        public bool BadNickname { get; private set; }
        public bool BadAvatar { get; private set; }
    }
}
