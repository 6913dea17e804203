using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// Sign-in result: the player's identity, the room and game to return to (empty when none),
    /// whether chests wait unopened, and the rest of the account data.
    /// </summary>
    internal class AuthorizeEventArgs : EventArgs
    {
        public AuthorizeEventArgs(string id, string name, string roomId, string gameId, bool isUnopenedChests,
            AuthPlayerInfo authPlayerInfo)
        {
            Id = id;
            Name = name;
            RoomId = roomId;
            GameId = gameId;
            IsUnopenedChests = isUnopenedChests;
            AuthPlayerInfo = authPlayerInfo;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string RoomId { get; private set; }
        public string GameId { get; private set; }
        public bool IsUnopenedChests { get; private set; }
        public AuthPlayerInfo AuthPlayerInfo { get; private set; }
    }
}
