/*
 * Names a player leaving a room by both id and name, without saying which room it is.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class PlayerExitFromRoomEventArgs : EventArgs
    {
        public PlayerExitFromRoomEventArgs(string playerId, string playerName)
        {
            PlayerId = playerId;
            PlayerName = playerName;
        }

        public string PlayerId { get; private set; }
        public string PlayerName { get; private set; }
    }
}
