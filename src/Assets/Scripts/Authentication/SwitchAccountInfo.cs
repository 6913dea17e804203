/*
 * Holds one account's profile data, avatars and tokens for account switching. Every property has a
 * private setter and is assigned only in the constructor.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Service;


namespace Assets.Scripts.Authentication
{
    internal class SwitchAccountInfo
    {
        /// <summary>
        /// The field's reference cannot be reassigned, but any holder can still change the entries
        /// of the dictionary.
        /// </summary>
        public readonly Dictionary<string, string> Avatars;

        public SwitchAccountInfo(string playerId, string refCode, string name, Dictionary<string, string> avatars, int gamesCount, int chipsCount,
                                 string league, string accessToken, string refreshToken, bool isAlreadyRegistered, AuthProvidersInfo authProvidersInfo, bool isCurrent)
        {
            PlayerId = playerId;
            RefCode = refCode;
            Name = name;
            // Copies the caller's dictionary into a new one, so later changes to the passed-in
            // dictionary do not show here. A null argument makes the Dictionary constructor throw
            // ArgumentNullException.
            Avatars = new Dictionary<string, string>(avatars);
            GamesCount = gamesCount;
            ChipsCount = chipsCount;
            League = league;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            IsAlreadyRegistered = isAlreadyRegistered;
            AuthProvidersInfo = authProvidersInfo;
            IsCurrent = isCurrent;
        }


        public string PlayerId { get; private set; }
        public string RefCode { get; private set; }
        public string Name { get; private set; }
        public int GamesCount { get; private set; }
        public int ChipsCount { get; private set; }
        public string League { get; private set; }
        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public bool IsAlreadyRegistered { get; private set; }
        public AuthProvidersInfo AuthProvidersInfo { get; private set; }
        public bool IsCurrent { get; private set; }
    }
}
