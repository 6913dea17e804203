using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// The account's providers after a bind or unbind; empty when the response has no "auth".
    /// </summary>
    internal class BindProviderEventArgs : EventArgs
    {
        public BindProviderEventArgs(Response response)
        {
            AuthProvidersInfo = response.Data.ContainsKey("auth")
                ? (AuthProvidersInfo)response.Data["auth"]
                : new AuthProvidersInfo();
        }

        public AuthProvidersInfo AuthProvidersInfo { get; private set; }
    }
}
