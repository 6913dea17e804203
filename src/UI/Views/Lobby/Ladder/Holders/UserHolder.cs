/*
 * Scroll row for one player in a ladder group: fills rank, score, name and avatar, colours the
 * rank block from the group's colour preset, and highlights the local player's row. The profile
 * button opens a unique profile view set to this row's player.
 */
using Zentenex.Modules.InfiniteScroll;
using Services.Ladder;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Header;
using Assets.Scripts.PlayerData;
using Zentenex.Architecture.BaseClasses;

using UnityEngine.UI;
using TMPro;

using UnityEngine;

namespace UI.Views.Lobby.Ladder.Holders
{
    public class UserHolder : ViewHolder
    {
        [SerializeField]
        private Color[] _colorBackgrounds = new Color[2];

        [SerializeField]
        private Image _positionBlock;

        [SerializeField]
        private TextMeshProUGUI _points;

        [SerializeField]
        private Text _position;

        [SerializeField]
        private TextMeshProUGUI _userName;

        [SerializeField]
        private AvatarView _avatar;

        [SerializeField]
        private Image[] _backgrounds;

        private RaitingPlayer _raiting;

        internal void SetData(UsersGroup group, int offset)
        {
            // The offset indexes the group's Players list and also drives the alternating colours
            // below.
            _raiting = group.Players[offset];
            GroupColorPreset preset = LadderManager.Instance.GetPreset(group.GroupColorPreset);

            // Name and avatar URL go through the AbusedManager entry for this player id before
            // display.
            AbusedManager.Abused abused = AbusedManager.Instance.GetAbused(_raiting.Id);

            _points.text = _raiting.Score.ToString();
            _position.text = _raiting.Rank.ToString();
            string name = abused.GetName(_raiting.Name);
            _userName.text = name;

            _avatar.CancelLoad();
            // Only the "256x256" avatar is used; without it, null goes to GetAvatarURL. Any load
            // still pending on the avatar is cancelled before the new one starts.
            string urlModel = _raiting.Avatars.ContainsKey("256x256") ? _raiting.Avatars["256x256"] : null;
            string newUrl = abused.GetAvatarURL(urlModel);
            _avatar.LoadAvatar(newUrl);

            // Even offsets get PositionColor_First, odd ones PositionColor.
            _positionBlock.color = offset % 2 == 0 ? preset.PositionColor_First : preset.PositionColor;

            if (_colorBackgrounds.Length > 0)
            {
                string playerId = PlayerDataStorage.PlayerId;
                for (int i = 0; i < _backgrounds.Length; i++)
                {
                    Image background = _backgrounds[i];
                    if (_raiting.Id == playerId)
                    {
                        background.color = preset.UserColor;
                    }
                    else
                    {
                        // Other players cycle through the configured colours by offset, e.g. three
                        // colours and offset 4 give index 1.
                        int ind = _colorBackgrounds.Length == 1 ? 0 : offset % _colorBackgrounds.Length;
                        background.color = _colorBackgrounds[ind];
                    }
                }
            }
        }

        public void OnProfileButtonClicked()
        {
            UINavigationHelper.ShowUnique<Assets.Scripts.UI.Views.Lobby.Profile.ProfileActivity>(null, (view) =>
            {
                Assets.Scripts.UI.Views.Lobby.Profile.ProfileActivity profileView = (Assets.Scripts.UI.Views.Lobby.Profile.ProfileActivity)view;
                profileView.SetOponent(_raiting.Id, _raiting.Name);
            });
        }
    }
}
