using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// Error is Unknown when the response carries no "error".
    /// </summary>
    internal class AuthErrorEventArgs : EventArgs
    {
        public AuthErrorEventArgs(Response response)
        {
            Error = response.Data.ContainsKey("error") ? (AuthError)response.Data["error"] : AuthError.Unknown;
        }

        public AuthError Error { get; private set; }
    }
}
