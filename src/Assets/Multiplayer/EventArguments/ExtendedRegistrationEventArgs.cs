using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// Sign-in through a provider: both tokens, the bound providers and whether the account
    /// existed before. A missing isAlreadyRegistered counts as true, as for RegistrationCompleted.
    /// </summary>
    internal class ExtendedRegistrationEventArgs : EventArgs
    {
        public ExtendedRegistrationEventArgs(Response response)
        {
            var data = response.Data;

            if (data.ContainsKey("access")) AccessToken = data["access"].ToString();
            if (data.ContainsKey("refresh")) RefreshToken = data["refresh"].ToString();
            AuthProvidersInfo = data.ContainsKey("auth") ? (AuthProvidersInfo)data["auth"] : new AuthProvidersInfo();
            IsAlreadyRegistered = !data.ContainsKey("isAlreadyRegistered") || (bool)data["isAlreadyRegistered"];
        }

        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public AuthProvidersInfo AuthProvidersInfo { get; private set; }
        public bool IsAlreadyRegistered { get; private set; }
    }
}
