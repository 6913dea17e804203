using Assets.Multiplayer;
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI
{
    /// <summary>
    /// A friend in the table's invite list: the friend and the state of the invite to this table.
    /// The invite button sends the invite; it is locked while an invite is pending or accepted.
    /// </summary>
    internal class InviteToTableFriendHolder : ViewHolder
    {
        [SerializeField] private SocialFriendAvatar _avatar;
        [SerializeField] private Button _inviteButton;
        [SerializeField] private MultiComponentState _inviteState;

        private SocialPlayerInfo _playerInfo;

        public void Repaint(SocialPlayerInfo playerInfo, InviteToTableStatus status)
        {
            _playerInfo = playerInfo;
            _avatar.Repaint(playerInfo, false);

            if (_inviteButton != null)
                _inviteButton.interactable = status == InviteToTableStatus.NotSent || status == InviteToTableStatus.Declined;
            if (_inviteState != null)
                _inviteState.Activate(status.ToString());
        }

        private void Start()
        {
            if (_inviteButton != null)
            {
                _inviteButton.onClick.RemoveListener(OnInviteButtonClick);
                _inviteButton.onClick.AddListener(OnInviteButtonClick);
            }
        }

        private void OnDestroy()
        {
            if (_inviteButton != null)
                _inviteButton.onClick.RemoveListener(OnInviteButtonClick);
        }

        /// <summary>
        /// The button is locked until the server's answer updates the list.
        /// </summary>
        private void OnInviteButtonClick()
        {
            if (_playerInfo == null || !InstanceBase<MultiplayerController>.IsInitialized)
                return;

            MultiplayerController.Instance.SendInviteToRoom(_playerInfo.PlayerId);
            if (_inviteButton != null)
                _inviteButton.interactable = false;
        }
    }
}
