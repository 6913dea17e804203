/*
 * Holds one player's profile, filled either at construction or later from the server. The id-only
 * constructor leaves empty dictionaries and zero statistics, with IsUserInfoReady false.
 * GetMissingInfo registers OnProfileReceived under a per-player key and then sends the request.
 * The reply passes through the same Fill as the full constructor, so Fill's null fallbacks hold on
 * both paths and readiness is set in one place.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Service;
using UnityEngine;

namespace Assets.Scripts.Models.Profile
{
    /// <summary>
    /// A player's profile as shown on the profile screen. Made from an id alone it is not ready
    /// until GetMissingInfo has brought the server's profile; made from the server's profile it is
    /// ready at once.
    /// </summary>
    public class ProfileUserInfo
    {
        /// <summary>
        /// Key looked up in Avatars by AvatarUrl; a profile with no entry under this key has no
        /// URL.
        /// </summary>
        private const string AvatarResolution = "256x256";

        public ProfileUserInfo(string playerId)
        {
            PlayerId = playerId;
            Avatars = new Dictionary<string, string>();
            SelectedItems = new Dictionary<string, string>();
            // Zero statistics keep Statistics non-null before the profile arrives, matching Fill's
            // fallback.
            Statistics = new Statistics(0, 0, 0, 0);
        }

        public ProfileUserInfo(string playerId, bool isVip, string playerName, string referralCode, string league,
            long leagueScore, int leagueRank, Dictionary<string, string> avatars,
            Dictionary<string, string> selectedItems, Statistics statistics)
        {
            PlayerId = playerId;
            // Fill sets IsUserInfoReady, so a profile built this way needs no GetMissingInfo call.
            Fill(isVip, playerName, referralCode, league, leagueScore, leagueRank, avatars, selectedItems, statistics);
        }

        public string PlayerId { get; private set; }
        public bool IsVip { get; private set; }
        public string PlayerName { get; private set; }
        public string ReferralCode { get; private set; }
        public string League { get; private set; }
        public long LeagueScore { get; private set; }
        public int LeagueRank { get; private set; }
        public Dictionary<string, string> Avatars { get; private set; }
        public Dictionary<string, string> SelectedItems { get; private set; }
        public Statistics Statistics { get; private set; }

        /// <summary>
        /// A picture already at hand; when null the avatar is loaded from AvatarUrl.
        /// </summary>
        public Sprite Avatar { get; private set; }

        public string AvatarUrl
        {
            get
            {
                string url;
                // Yields null when the dictionary lacks this resolution, so callers must handle a
                // missing URL.
                return Avatars != null && Avatars.TryGetValue(AvatarResolution, out url) ? url : null;
            }
        }

        public bool IsUserInfoReady { get; private set; }

        public void SetAvatar(Sprite avatar)
        {
            Avatar = avatar;
        }

        public void SetStatistics(Statistics statistics)
        {
            Statistics = statistics;
        }

        /// <summary>
        /// Asks the server for this player's profile; IsUserInfoReady turns true when it arrives.
        /// </summary>
        public void GetMissingInfo()
        {
            MultiplayerModel.Execute(() =>
            {
                // The handler is registered before the request is sent, so it is in place when the
                // reply comes back.
                MultiplayerModel.Instance.AddCallback(CallbackKey, OnProfileReceived, false);
                MultiplayerController.Instance.GetProfileInfo(PlayerId);
            });
        }

        private string CallbackKey
        {
            // The key includes PlayerId, so instances for different players register under
            // different keys.
            get { return "GetPlayerProfile_" + PlayerId; }
        }

        private void OnProfileReceived(EventArgs eventArgs)
        {
            // The handler unregisters itself first, so later replies under this key no longer
            // reach this instance until GetMissingInfo runs again.
            MultiplayerModel.Instance.RemoveCallback(CallbackKey, OnProfileReceived);
            // The cast throws if the event carries any other EventArgs type.
            var info = ((ProfileUserInfoEventArgs)eventArgs).UserInfo;
            Fill(info.IsVip, info.PlayerName, info.ReferralCode, info.League, info.LeagueScore, info.LeagueRank,
                info.Avatars, info.SelectedItems, info.Statistics);
        }

        private void Fill(bool isVip, string playerName, string referralCode, string league, long leagueScore,
            int leagueRank, Dictionary<string, string> avatars, Dictionary<string, string> selectedItems,
            Statistics statistics)
        {
            IsVip = isVip;
            PlayerName = playerName;
            ReferralCode = referralCode;
            League = league;
            LeagueScore = leagueScore;
            LeagueRank = leagueRank;
            // Null dictionaries from the server become empty ones, so readers such as AvatarUrl
            // never get null.
            Avatars = avatars ?? new Dictionary<string, string>();
            SelectedItems = selectedItems ?? new Dictionary<string, string>();
            Statistics = statistics ?? new Statistics(0, 0, 0, 0);
            // Readiness is set last, after every profile field is written.
            IsUserInfoReady = true;
        }
    }
}
