/*
 * Bundles the result of a registration: the access and refresh tokens, the player id, the login,
 * the already-registered flag and an AuthPlayerInfo.
 */
using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    internal class RegisterEventArgs : EventArgs
    {
        /// <summary>
        /// Each argument maps one-to-one onto a read-only property, with access becoming
        /// AccessToken and refresh becoming RefreshToken; no value is checked or transformed.
        /// </summary>
        public RegisterEventArgs(string access, string refresh,
            string playerId, string login,
            bool isAlreadyRegistered, AuthPlayerInfo authPlayerInfo)
        {
            AccessToken = access;
            RefreshToken = refresh;

            PlayerId = playerId;
            Login = login;

            IsAlreadyRegistered = isAlreadyRegistered;
            AuthPlayerInfo = authPlayerInfo;
        }

        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }

        public string PlayerId { get; private set; }
        public string Login { get; private set; }

        public bool IsAlreadyRegistered { get; private set; }
        public AuthPlayerInfo AuthPlayerInfo { get; private set; }
    }
}
