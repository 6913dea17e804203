/*
 * Drives the invites tab. It keeps a local list of SocialInviteInfo copied from
 * SocialModel.InvitesIn, updates it on social events and pushes it to an infinite scroll through
 * InvitesScrollAdapter. OnShow refills the list, subscribes to model callbacks, runs Init once and
 * repaints; OnHide and OnDestroy unsubscribe. Repaint switches between the empty placeholder and
 * the tools panel with the scroll, then hands the list to the adapter, whose rows are
 * InvitesListItem instances.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;
using SocialModel = Assets.Multiplayer.Social.SocialModel;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.InvitesTab
{
	internal class InvitesList : HideableView
	{
		[SerializeField] private GameObject _emptyObj;
		[SerializeField] private GameObject _emptyBkg;
		[SerializeField] private InfiniteScrollRect _scroll;
		[SerializeField] private InvitesScrollAdapter _scrollAdapter;

		[SerializeField] private GameObject _toolsPanel;
		[SerializeField] private Button _acceptAllButton;
		[SerializeField] private Button _declineAllButton;

		/// <summary>
		/// Index 0 is the top of the scroll, and new invites are inserted there.
		/// </summary>
		private readonly List<SocialInviteInfo> _invitesToDisplay = new List<SocialInviteInfo>();
		/// <summary>
		/// Set by Init, so the adapter and button listeners are created only on the first OnShow.
		/// </summary>
		[NonSerialized]
		private bool _wasInited = false;

		protected override void OnShow()
		{
			_invitesToDisplay.Clear();
			// Refilled on each show because events that arrived while hidden were not received.
			_invitesToDisplay.AddRange(SocialModel.Instance.InvitesIn);
			_scroll.enabled = true;
			
			SocialModel.Instance.AddCallback("EvtInvite", ReceiveInviteCallback);
			SocialModel.Instance.AddCallback("EvtAcceptInvite", InviteAcceptedCallback);
			SocialModel.Instance.AddCallback("GetSocialInfo", GetSocialInfoCallback);
			SocialModel.Instance.AddCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
			SocialModel.Instance.AddCallback("DeclineInviteBatch", DeclineInviteBatchCallback);

			// Init replaces the serialized adapter with one bound to _scroll before Repaint first
			// feeds it data.
			if (_wasInited == false)
				Init();

			_scroll.SetActive(true);

			Repaint();
		}

		protected override void OnHide()
		{
			if(SocialModel.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("EvtInvite", ReceiveInviteCallback);
				SocialModel.Instance.RemoveCallback("EvtAcceptInvite", InviteAcceptedCallback);
				SocialModel.Instance.RemoveCallback("GetSocialInfo", GetSocialInfoCallback);
				SocialModel.Instance.RemoveCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
				SocialModel.Instance.RemoveCallback("DeclineInviteBatch", DeclineInviteBatchCallback);
			}

			if (_scroll.IsAwakeComplete)
				_scroll.SetActive(false);
		}
		
		private void Init()
		{
			InitScrollAdapter();

			// Removing the listeners first keeps them from being added twice.
			ClearEvents();
			
			_acceptAllButton.onClick.AddListener(OnAcceptAllButtonClick);
			_declineAllButton.onClick.AddListener(OnDeclineAllButtonClick);

			_wasInited = true;
		}

		private void OnDestroy()
		{
			ClearEvents();

			if (SocialModel.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("EvtInvite", ReceiveInviteCallback);
				SocialModel.Instance.RemoveCallback("EvtAcceptInvite", InviteAcceptedCallback);
				SocialModel.Instance.RemoveCallback("GetSocialInfo", GetSocialInfoCallback);
				SocialModel.Instance.RemoveCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
				SocialModel.Instance.RemoveCallback("DeclineInviteBatch", DeclineInviteBatchCallback);
			}
		}
		
		private void ClearEvents()
		{
			_acceptAllButton.onClick.RemoveListener(OnAcceptAllButtonClick);
			_declineAllButton.onClick.RemoveListener(OnDeclineAllButtonClick);
		}

		private void GetSocialInfoCallback(object obj)
		{
			_invitesToDisplay.Clear();
			_invitesToDisplay.AddRange(SocialModel.Instance.InvitesIn);
			Repaint();
		}

		private void ReceiveInviteCallback(object obj)
		{
			SocialPlayerInfoEventArgs args = (SocialPlayerInfoEventArgs)obj;

			// Matches by PlayerId. A repeat invite from a listed player is reset to Received and
			// moved to the top instead of adding a second row; for example, [A, B] plus an invite
			// from B becomes [B, A].
			var invite = _invitesToDisplay.Find(a => a.PlayerInfo.PlayerId == args.PlayerInfo.PlayerId);

			if (invite != null)
			{
				invite.State = SocialInviteInfo.InviteState.Received;
				_invitesToDisplay.Remove(invite);
				_invitesToDisplay.Insert(0, invite); 
			}
			else
			{
				_invitesToDisplay.Insert(0, new SocialInviteInfo(args.PlayerInfo, SocialInviteInfo.InviteState.Received));
			}

			Repaint();
		}

		private void InviteAcceptedCallback(object obj)
		{
			SocialPlayerInfoEventArgs args = (SocialPlayerInfoEventArgs)obj;
			// Removes that player's row. An unknown player leaves the list unchanged but still
			// repaints.
			var friendInfo = _invitesToDisplay.Find(a => a.PlayerInfo.PlayerId == args.PlayerInfo.PlayerId);

			if (friendInfo != null)
				_invitesToDisplay.Remove(friendInfo);

			Repaint();
		}

		private void AcceptInviteBatchCallback(object obj)
		{
			SocialIdsListEventArgs args = (SocialIdsListEventArgs)obj;

			if (args.IsSuccess == false)
				return;

			// Only rows still Received become Accepted, and settled rows keep their state. Visible
			// InvitesListItem rows react to the same batch reply through their own callback.
			foreach (var invite in _invitesToDisplay)
			{
				if (invite.State != SocialInviteInfo.InviteState.Received)
					continue;

				invite.State = SocialInviteInfo.InviteState.Accepted;
			}
		}

		private void DeclineInviteBatchCallback(object obj)
		{
			SocialIdsListEventArgs args = (SocialIdsListEventArgs)obj;

			if (args.IsSuccess == false)
				return;

			// Works the same way as the accept batch, but Received rows become Declined.
			foreach (var invite in _invitesToDisplay)
			{
				if (invite.State != SocialInviteInfo.InviteState.Received)
					continue;

				invite.State = SocialInviteInfo.InviteState.Declined;
			}
		}
		
		private void OnDeclineAllButtonClick()
		{
			MultiplayerController.Instance.DeclineAllInvites();
		}

		private void OnAcceptAllButtonClick()
		{
			MultiplayerController.Instance.AcceptAllInvites();
		}
		
		private void Repaint()
		{
			var isEmpty = _invitesToDisplay.Count == 0;

			_emptyObj.SetActive(isEmpty);
			_emptyBkg.SetActive(isEmpty);
			
			_toolsPanel.SetActive(!isEmpty);
			_scroll.gameObject.SetActive(!isEmpty);

			_scrollAdapter.Repaint(_invitesToDisplay);
		}

		private void InitScrollAdapter()
		{
			// Rows are built from prefabs that ResourcesSystem.GetPrefab looks up for the
			// adapter's element category.
			_scrollAdapter = new InvitesScrollAdapter(_scroll, ResourcesSystem.GetPrefab);
			_scroll.SetAdapter(_scrollAdapter);
		}
	}
}
