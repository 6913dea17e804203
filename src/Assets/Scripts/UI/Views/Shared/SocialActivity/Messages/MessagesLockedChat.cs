/*
 * Panel for a chat that is not open yet, offering to send an invite to one player. Repaint stores
 * that player's id and shows either the invite button or the invite-sent marker, based on whether
 * SocialModel.InvitesOut contains the id. While the panel is enabled it listens for invite sent,
 * cancelled and declined events, and repaints when one concerns the stored player. Repaint must
 * run before the button or callbacks act on a real id.
 */
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using System;
using Assets.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
    internal class MessagesLockedChat : MonoBehaviour
    {
        [SerializeField] private Button _sendInviteButton;
        [SerializeField] private GameObject _inviteSentRoot;
        private string _playerId;

        private void OnEnable()
        {
            SocialModel.Instance.AddCallback("SendInvite", SendInviteCallback);
            SocialModel.Instance.AddCallback("EvtInviteCancelled", InviteCancelledCallback);
            SocialModel.Instance.AddCallback("EvtDeclineInvite", InviteDeclinedCallback);

        }
        private void Start()
        {
            // Removes any earlier listener so the click handler is attached once.
            ClearEvents();
            _sendInviteButton.onClick.AddListener(OnSendInviteButtonClick);
        }
        private void OnDisable()
        {
            // Skips removal when the model singleton no longer exists.
            if (SocialModel.IsInitialized)
            {
                SocialModel.Instance.RemoveCallback("SendInvite", SendInviteCallback);
                SocialModel.Instance.RemoveCallback("EvtInviteCancelled", InviteCancelledCallback);
                SocialModel.Instance.RemoveCallback("EvtDeclineInvite", InviteDeclinedCallback);
            }
        }
        private void OnDestroy()
        {
            ClearEvents();
        }
        public void Repaint(string playerId)
        {
            _playerId = playerId;
            var isInviteSended = SocialModel.Instance.InvitesOut.Contains(playerId);
            _sendInviteButton.gameObject.SetActive(!isInviteSended);
            _inviteSentRoot.gameObject.SetActive(isInviteSended);
        }
        private void ClearEvents()
        {
            _sendInviteButton.onClick.RemoveListener(OnSendInviteButtonClick);
        }
        private void OnSendInviteButtonClick()
        {
            MultiplayerController.Instance.SendInvite(_playerId);
        }

        private void InviteCancelledCallback(System.EventArgs obj)
        {
            var message = (SocialPlayerInfoEventArgs)obj;
            // The cast assumes this event carries SocialPlayerInfoEventArgs; events for other
            // players are ignored.
            if(message.PlayerInfo.PlayerId==_playerId) Repaint(_playerId);
        }

        private void SendInviteCallback(EventArgs obj)
        {
            var evtArgs = (SocialCallbackEventArgs)obj;
            var isInviteSendBySomeoneElsePlayer = evtArgs.PlayerId != _playerId;
            // Repaints only on a successful send to the player this panel shows.
            if (evtArgs.IsSuccess && !isInviteSendBySomeoneElsePlayer) Repaint(_playerId);
        }
        private void InviteDeclinedCallback(System.EventArgs obj)
        {
            var message = (SocialPlayerInfoEventArgs)obj;
            if (message.PlayerInfo.PlayerId == _playerId) Repaint(_playerId);
        }
    }
}
