/*
 * Identifies, by player id alone, a player who is ready to play.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class PlayerIsReadyToPlayEventArgs : EventArgs
    {
        public PlayerIsReadyToPlayEventArgs(string playerId)
        {
            PlayerId = playerId;
        }

        public string PlayerId { get; private set; }
    }
}
