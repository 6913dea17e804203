/*
 * Carries only the new access token string.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class TokenUpdatedEventArgs : EventArgs
    {
        public TokenUpdatedEventArgs(string access)
        {
            Access = access;
        }

        public string Access { get; private set; }
    }
}
