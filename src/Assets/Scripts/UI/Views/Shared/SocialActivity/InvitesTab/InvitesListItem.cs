/*
 * One row of the invites scroll, showing a player's avatar and invite time. Depending on the
 * invite state, it shows either the Accept and Decline buttons or an accepted or declined marker.
 * A click sends a request to MultiplayerController with the row's PlayerId. The row changes only
 * when SocialModel later reports the result through the callbacks registered while the row is
 * enabled. The new state is written back into the shared SocialInviteInfo, so the same invite
 * keeps that state when it is bound again.
 */
using System.Text;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.InvitesTab
{
	internal class InvitesListItem : ViewHolder
	{
		[SerializeField] private SocialFriendAvatar _avatar;
		[SerializeField] private Button _acceptButton;
		[SerializeField] private Button _declineButton;
		[SerializeField] private Text _timeLabel;
		[SerializeField] private GameObject _inviteAcceptedObj;
		[SerializeField] private GameObject _inviteDeclinedObj;

		private SocialInviteInfo _inviteInfo;
		
		private readonly StringBuilder _timeStringBuilder = new StringBuilder();
		
		/// <summary>
		/// Called by InvitesScrollAdapter on each bind. The stored invite is what the click and
		/// callback handlers read.
		/// </summary>
		public void Repaint(SocialInviteInfo inviteInfo)
		{
			_inviteInfo = inviteInfo;
			
			_avatar.Repaint(inviteInfo.PlayerInfo, false);
			_timeLabel.text = SocialTools.GetTimeString(inviteInfo.PlayerInfo.Time, _timeStringBuilder);

			RepaintInviteState(inviteInfo.State);
		}
		
		#region UIMethods

		private void OnEnable()
		{
			SocialModel.Instance.AddCallback("AcceptInvite", AcceptInviteCallback);
			SocialModel.Instance.AddCallback("DeclineInvite", DeclineInviteCallback);
			SocialModel.Instance.AddCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
			SocialModel.Instance.AddCallback("DeclineInviteBatch", DeclineInviteBatchCallback);
		}

		private void Start()
		{
			// Removing first keeps a listener from being registered twice.
			CleanEvents();
			
			_acceptButton.onClick.AddListener(OnAcceptButtonClick);
			_declineButton.onClick.AddListener(OnDeclineButtonClick);
		}
		
		private void OnDisable()
		{
			if(SocialModel.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("AcceptInvite", AcceptInviteCallback);
				SocialModel.Instance.RemoveCallback("DeclineInvite", DeclineInviteCallback);
				SocialModel.Instance.RemoveCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
				SocialModel.Instance.RemoveCallback("DeclineInviteBatch", DeclineInviteBatchCallback);
			}
		}
		
		private void OnDestroy()
		{
			CleanEvents();
		}
		
		private void CleanEvents()
		{
			_acceptButton.onClick.RemoveListener(OnAcceptButtonClick);
			_declineButton.onClick.RemoveListener(OnDeclineButtonClick);
		}

		#endregion

		#region Methods

		private void OnAcceptButtonClick()
		{
			MultiplayerController.Instance.AcceptInvite(_inviteInfo.PlayerInfo.PlayerId);
		}
		
		private void OnDeclineButtonClick()
		{
			MultiplayerController.Instance.DeclineInvite(_inviteInfo.PlayerInfo.PlayerId);
		}

		/// <summary>
		/// The buttons appear only for Received, and each marker appears only for its own state.
		/// </summary>
		private void RepaintInviteState(SocialInviteInfo.InviteState state)
		{
			// Writing into the shared invite object also updates the entry held by InvitesList.
			_inviteInfo.State = state;

			_acceptButton.gameObject.SetActive(state == SocialInviteInfo.InviteState.Received);
			_declineButton.gameObject.SetActive(state == SocialInviteInfo.InviteState.Received);

			_inviteDeclinedObj.SetActive(state == SocialInviteInfo.InviteState.Declined);
			_inviteAcceptedObj.SetActive(state == SocialInviteInfo.InviteState.Accepted);
		}

		#endregion

		#region Callbacks

		private void AcceptInviteCallback(object obj)
		{
			var args = (SocialCallbackEventArgs)obj;

			// Changes the row only if the reply succeeded, is for this row's player and the row is
			// still Received.
			if (args.IsSuccess && args.PlayerId == _inviteInfo.PlayerInfo.PlayerId
				&& _inviteInfo.State == SocialInviteInfo.InviteState.Received)
			{
				RepaintInviteState(SocialInviteInfo.InviteState.Accepted);
			}
		}

		private void DeclineInviteCallback(object obj)
		{
			var args = (SocialCallbackEventArgs)obj;

			if (args.IsSuccess && args.PlayerId == _inviteInfo.PlayerInfo.PlayerId
				&& _inviteInfo.State == SocialInviteInfo.InviteState.Received)
			{
				RepaintInviteState(SocialInviteInfo.InviteState.Declined);
			}
		}

		private void AcceptInviteBatchCallback(object obj)
		{
			var args = (SocialIdsListEventArgs)obj;

			// Has no per-player check. On success, every row not already Declined becomes
			// Accepted, so both Received and Accepted rows end up Accepted.
			if (args.IsSuccess && _inviteInfo.State != SocialInviteInfo.InviteState.Declined)
				RepaintInviteState(SocialInviteInfo.InviteState.Accepted);
		}

		private void DeclineInviteBatchCallback(object obj)
		{
			var args = (SocialIdsListEventArgs)obj;

			// Mirrors the accept batch: on success, every row not already Accepted becomes
			// Declined.
			if (args.IsSuccess && _inviteInfo.State != SocialInviteInfo.InviteState.Accepted)
				RepaintInviteState(SocialInviteInfo.InviteState.Declined);
		}

		#endregion
	}
}
