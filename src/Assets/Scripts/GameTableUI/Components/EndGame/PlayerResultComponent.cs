/*
 * Fills one results-screen row with the nickname, avatar, hat, league icon, position and prize.
 * UpdateData takes one finished-player entry and the matching Player; if either is missing, it
 * reports the problem and substitutes a placeholder, then runs each setter. An avatar load can
 * finish after UpdateData returns, so the pending load is kept in a field and cancelled when the
 * row is filled again.
 */
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using System;
using model;
using UnityEngine;
using TMPro;
using Services.Ladder;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Components.EndGame
{
    class PlayerResultComponent : MonoBehaviour
    {
        [SerializeField] private Image _avatarImage = default;
        [SerializeField] private HatComponent _hatComponent = default;
        [SerializeField] private Image _leagueIcon = default;
        [SerializeField] private TextMeshProUGUI _positionText = default;
        [SerializeField] private TextMeshProUGUI _prizeText = default;
        [SerializeField] private Sprite _emptyAvatar = default;
        [SerializeField] private TextMeshProUGUI _nicknameText = default;

        /// <summary>
        /// Holds an avatar load that is still running, so a later UpdateData can cancel its
        /// callback before it overwrites the new player's avatar.
        /// </summary>
        private AvatarsCache.LoadTextureTask _taskLoadTexture = null;

        public void UpdateData(FinishedPlayerInfo finishedPlayerInfo, Player playerData, int playerCount)
        {
            if (playerData == null || finishedPlayerInfo == null)
            {
                // The id used for logging and placeholders: the player's own id, else the finished
                // entry's id, else a fixed marker when both objects are missing.
                string playerId = playerData == null ? (finishedPlayerInfo != null ? finishedPlayerInfo.Id : "completely_lost_player") : playerData.Id;

                JObject errorData = new JObject
                {
                    {"multiplayerData", MultiplayerModel.Instance.GetDataState()},
                    {"playerDataEmpty", playerData == null},
                    {"finishedPlayerInfoEmpty", finishedPlayerInfo == null},
                    {"id", playerId},
                };

                RemoteLogger.Instance.LogMessage("set_end_game_player_data_error", errorData.ToString(Formatting.None));

                GameRecorder.SendLogForce(new Exception("Player not found in end game data"));

                // Placeholders built with the translated default name let the row still render
                // after the error has been reported.
                if (playerData == null)
                    playerData = new Player(playerId, ResourcesService.Translate("DEFAULT_PLAYER_NAME"));

                if (finishedPlayerInfo == null)
                    finishedPlayerInfo = new FinishedPlayerInfo(0, ResourcesService.Translate("DEFAULT_PLAYER_NAME"), playerId, null);
            }

            SetNickname(playerData);
            SetAvatar(playerData);
            SetHat(playerData);
            SetRank(playerData);
            SetPosition(finishedPlayerInfo);

            SetPrize(finishedPlayerInfo, playerCount);
        }

        private void SetNickname(Player playerData) {
            _nicknameText.text = playerData.Name;
        }

        private void SetAvatar(Player playerData)
        {
            if (_taskLoadTexture != null)
            {
                _taskLoadTexture.Cancel(UpdateAvatar);
                _taskLoadTexture = null;
            }

            // A missing 256x256 entry leaves avatarUrl null, which falls through to the empty
            // avatar below unless AbusedManager supplies a URL.
            playerData.Avatars.TryGetValue("256x256", out var avatarUrl);

            if (!String.IsNullOrEmpty(playerData.Id) && AbusedManager.IsInitialized)
            {
                avatarUrl = AbusedManager.Instance.GetAbused(playerData.Id).GetAvatarURL(avatarUrl);
            }

            if (string.IsNullOrEmpty(avatarUrl))
            {
                UpdateAvatar(_emptyAvatar);
                return;
            }

            // Known default avatars come from a local cache and need no download.
            var defaultAvatar = DefaultAvatarsCache.Instance.GetAvatar(avatarUrl);

            if (defaultAvatar != null)
            {
                UpdateAvatar(defaultAvatar);
                return;
            }

            _taskLoadTexture = AvatarsCache.Load(avatarUrl);

            // Only a load that is still running is kept in _taskLoadTexture; a finished one is
            // applied at once and dropped.
            if (!_taskLoadTexture.IsTextureLoaded)
                _taskLoadTexture.AddListener(UpdateAvatar);
            else
            {
                UpdateAvatar(_taskLoadTexture.Sprite);
                _taskLoadTexture = null;
            }
        }

        private void UpdateAvatar(Sprite sprite)
        {
            // The load callback can arrive after the Image has been destroyed, and Unity's == null
            // check catches that case too.
            if (_avatarImage == null)
            {
                return;
            }

            _avatarImage.sprite = sprite;
        }

        private void SetHat(Player playerData) {
            // With no hat selected, TryGetValue yields the default value, and that value is passed
            // to SetHat as is.
            playerData.SelectedItems.TryGetValue("hat", out var avatarFolderHold);
            _hatComponent.SetHat(avatarFolderHold);
        }

        private void SetRank(Player playerData)
        {
            // Without the ladder manager, the league icon keeps whatever sprite it had.
            if (!LadderManager.IsInitialized)
            {
                return;
            }

            LadderManager.Instance.SetLeagueIcon(playerData.LadderLeagueIndex, _leagueIcon);
        }

        private void SetPosition(FinishedPlayerInfo finishedPlayerInfo)
        {
            _positionText.text = finishedPlayerInfo.Position.ToString();
        }

        private void SetPrize(FinishedPlayerInfo finishedPlayerInfo, int playerCount)
        {
            // A prize string that cannot be parsed counts as 0.
            int.TryParse(finishedPlayerInfo.Prize, out int result);

            bool last = finishedPlayerInfo.Position == playerCount;

            // Every place except the last also shows the room bet. E.g. prize "500", bet 100,
            // position 1 of 3 gives 600, shown as "+" and the formatted 600; last place with prize
            // "0" shows the formatted 0 with no sign.
            if (!last) result += PlayerDataStorage.CurrentRoom.Bet;

            var reward = BigNumberToShortString.GetCompleteFormattedString(result.ToString());
            reward = result > 0 ? "+" + reward : reward;
            _prizeText.text = reward;
        }
    }
}
