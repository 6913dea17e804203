/*
 * Shows friend and chat controls for one viewed player and opens the report, remove-friend and
 * chat views for that player. SetData stores the id and repaints. The repaint uses cached friend
 * data right away; for a non-friend it requests player info, and the reply reaches _playerInfo
 * through GetPlayerInfoCallback. The report and chat actions read _playerInfo. Eight social-model
 * callbacks, registered in OnEnable and removed in OnDisable, repaint the controls whenever an
 * invite or friendship change names the current player. The chat button listener is attached in
 * Start and removed in OnDestroy.
 */
using System;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.BadNickNameTiket;
using Assets.Scripts.UI.Views.UIPool;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using UI.Extensions.UIAnimateEffects.Effects;
using UINavigator.Core;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab;

namespace Assets.Scripts.UI.ProfileView.Holders
{
	public class ReportPlayerViewHolder : ViewHolder
	{
		/// <summary>
		/// Used as the remove-friend dialog title. The two keys below are the hints shown when chat
		/// is disabled: one for non-friends, and one for friends outside the lobby.
		/// </summary>
		private const string RemovePopupTitleLocalizationKey = "FRIENDS_REMOVE_POPUP_TITLE";
		private const string ChatDisabledNotFriendLocalizationKey = "SOCIAL_PROFILE_CHAT_DISABLED_HINT_NOT_FRIEND";
		private const string ChatDisabledGameLocalizationKey = "SOCIAL_PROFILE_CHAT_DISABLED_HINT_GAME";

		[SerializeField]
		private Button _chatWithPlayer;

		[SerializeField]
		private Text _chatWithPlayerText;

		[SerializeField]
		private Color _chatWithPlayerDisabledColor;

		[SerializeField]
		private Color _chatWithPlayerEnabledColor;

		[SerializeField]
		private GameObject _chatDisableHint;

		private Action _onClick;
		private Action _onGetDialogCallback;

		private string _playerId;

		private SocialPlayerInfo _playerInfo;

		[SerializeField]
		private MultiComponentState _friendState;

		[SerializeField]
		private CanvasGroup _hintBox;

		[SerializeField]
		private Text _hintLabel;

		[NonSerialized]
		private VisibleController _visibleController;

		/// <summary>
		/// Builds the controller that ShowHint toggles to show or hide the hint box.
		/// </summary>
		private void Awake()
		{
			_visibleController = VisibleController.Create(_hintBox.gameObject, 0.2f, true, _hintBox);
		}

		/// <summary>
		/// Registration follows enable and disable, so a disabled holder receives no social events.
		/// OnDisable removes the same eight names and handlers.
		/// </summary>
		private void OnEnable()
		{
			SocialModel.Instance.AddCallback("SendInvite",
				SendInviteCallback,
				false);
			SocialModel.Instance.AddCallback("EvtInviteCancelled",
				InviteCancelledCallback,
				false);
			SocialModel.Instance.AddCallback("AcceptInvite",
				AcceptInviteCallback,
				false);
			SocialModel.Instance.AddCallback("EvtAcceptInvite",
				InviteAcceptedCallback,
				false);
			SocialModel.Instance.AddCallback("RemoveFriend",
				RemoveFriendCallback,
				false);
			SocialModel.Instance.AddCallback("EvtRemoveFriend",
				RemovedFromFriendsCallback,
				false);
			SocialModel.Instance.AddCallback("GetPlayerInfo",
				GetPlayerInfoCallback,
				false);
			SocialModel.Instance.AddCallback("EvtDeclineInvite",
				InviteDeclinedCallback,
				false);
		}

		private void Start()
		{
			// Removing before adding leaves exactly one listener on the chat button.
			UnsubscribeEvents();
			SubscribeEvents();
		}

		private void OnDisable()
		{
			// Cleanup is skipped when the social model is not initialized, instead of reaching
			// into it.
			if (SocialModel.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("SendInvite",
					SendInviteCallback);
				SocialModel.Instance.RemoveCallback("EvtInviteCancelled",
					InviteCancelledCallback);
				SocialModel.Instance.RemoveCallback("AcceptInvite",
					AcceptInviteCallback);
				SocialModel.Instance.RemoveCallback("EvtAcceptInvite",
					InviteAcceptedCallback);
				SocialModel.Instance.RemoveCallback("RemoveFriend",
					RemoveFriendCallback);
				SocialModel.Instance.RemoveCallback("EvtRemoveFriend",
					RemovedFromFriendsCallback);
				SocialModel.Instance.RemoveCallback("GetPlayerInfo",
					GetPlayerInfoCallback);
				SocialModel.Instance.RemoveCallback("EvtDeclineInvite",
					InviteDeclinedCallback);
			}
		}

		private void OnDestroy()
		{
			UnsubscribeEvents();
		}

		/// <summary>
		/// Every button handler and callback compares against _playerId, so this must run before
		/// they are used.
		/// </summary>
		public void SetData(string playerId, Action onClick, Action onGetDialogCallback)
		{
			_playerId = playerId;
			_onClick = onClick;
			_onGetDialogCallback = onGetDialogCallback;
			RepaintSocialControls(playerId);
		}

		public void OnClick()
		{
			// The report dialog needs the name and avatar from _playerInfo, so the click is
			// ignored until info for this exact player is present. Info left from a previous
			// player id also fails the check.
			if (_playerInfo == null || _playerInfo.PlayerId != _playerId) return;

			if (this._onClick != null)
			{
				this._onClick();
			}

			string dialogName = "BadNicknameTiketView";
			string title = "MESSAGE_COMMON_HEADER";
			Action<ContentDialog, GameObject> prefabSetAction = (ContentDialog contentDialog, GameObject go) =>
			{
			   var contentView = go.GetComponent<BadNicknameTiketView>();

				// If the avatar map has no 256x256 entry, avatarUrl stays null and is passed on as
				// null.
				_playerInfo.Avatars.TryGetValue("256x256", out string avatarUrl);

				contentView.SetData(_playerId, _playerInfo.Name, avatarUrl);
			};
			ShowViewHandler.ShowContentDialog<BadNicknameTiketView>(dialogName, title,
				prefabSetAction, true, _onGetDialogCallback);
		}

		private void SubscribeEvents()
		{
			_chatWithPlayer.onClick.AddListener(OnChatWithPlayerButtonClick);
		}

		private void UnsubscribeEvents()
		{
			_chatWithPlayer.onClick.RemoveListener(OnChatWithPlayerButtonClick);
		}
		
		/// <summary>
		/// Friend: the remove state is shown, chat is enabled only in the lobby scene, and info
		/// comes from the friend list at once. Non-friend: the state depends on whether an outgoing
		/// invite exists and chat is disabled. Here _playerInfo is not set; GetPlayerInfoCallback
		/// fills it after the request.
		/// </summary>
		private void RepaintSocialControls(string playerId)
		{
			bool isFriend = InstanceBase<SocialModel>.Instance.IsFriend(playerId);

			if (isFriend)
			{
				_friendState.Activate("RemoveFriend");
				ChangeChatActive(SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Lobby),
					ChatDisabledGameLocalizationKey);
				_playerInfo = InstanceBase<SocialModel>.Instance.GetFriendDataById(playerId);
			}
			else
			{
				bool isInviteSended = InstanceBase<SocialModel>.Instance.InvitesOut.Contains(playerId);
				_friendState.Activate(isInviteSended ? "InviteSent" : "AddToFriend");
				ChangeChatActive(false, ChatDisabledNotFriendLocalizationKey);
				InstanceBase<MultiplayerController>.Instance.GetPlayerInfo(playerId);
			}
		}

		/// <summary>
		/// The hint text is translated only in the disabled case. When chat is enabled the hint
		/// object is hidden, so its old text is never seen.
		/// </summary>
		private void ChangeChatActive(bool value, string hintText)
		{
			_chatWithPlayer.interactable = value;

			if (value)
				_chatWithPlayerText.color = _chatWithPlayerEnabledColor;
			else
			{
				_hintLabel.text = ResourcesService.Translate(hintText);
				_chatWithPlayerText.color = _chatWithPlayerDisabledColor;
			}

			_chatDisableHint.SetActive(!value);
		}

		private void OnChatWithPlayerButtonClick()
		{
			SocialActivity socialActivity = null;
			var viewName = typeof(SocialActivity).Name;
			// Looks for a SocialActivity among the navigation controller's views by matching
			// MapName to the type name, so an open one is reused rather than shown again.
			foreach (var currentView in NavigationController.Instance.GetViews())
			{
				if (currentView.MapName == viewName)
				{
					socialActivity = currentView as SocialActivity;
					break;
				}
			}

			// When none is open, the view is fetched from navigator data and shown, with a
			// callback that opens the chat once showing finishes.
			if (socialActivity == null)
			{
				socialActivity = UINavigatorData.GetViewByType<SocialActivity>();
				NavigationController.Instance.Show(socialActivity,
					view =>
					{
						var s = (SocialActivity)view;
						s.OpenChatBlock(_playerInfo);
					}
				);
			}

			// The profile view is hidden before the chat block is opened on the social view.
			var profileActivity = typeof(ProfileActivity).Name;
			NavigationController.Instance.Hide(profileActivity);

			socialActivity.OpenChatBlock(_playerInfo);
		}

		/// <summary>
		/// Only opens the confirmation dialog. The controls change when a RemoveFriend reply or an
		/// EvtRemoveFriend event for this player arrives.
		/// </summary>
		public void OnRemoveFromFriendsButtonClick()
		{
			ShowViewHandler.ShowContentDialog<RemoveFriendDialog>("RemoveFriendDialog",
				RemovePopupTitleLocalizationKey,
				(contentDialog, go) =>
				{
					var removeFriendDialog = go.GetComponent<RemoveFriendDialog>();
					removeFriendDialog.Repaint(_playerId);
				});
		}

		/// <summary>
		/// The button state is updated by SendInviteCallback when success is reported, not here.
		/// </summary>
		public void OnAddToFriendsButtonClick()
		{
			InstanceBase<MultiplayerController>.Instance.SendInvite(_playerId);
		}

		/// <summary>
		/// Handlers for the names without the Evt prefix cast to SocialCallbackEventArgs and read
		/// PlayerId. Handlers for Evt names cast to SocialPlayerInfoEventArgs and read
		/// PlayerInfo.PlayerId. Each one ignores other players and rebuilds the state through
		/// RepaintSocialControls.
		/// </summary>
		private void AcceptInviteCallback(EventArgs obj)
		{
			var args = (SocialCallbackEventArgs)obj;

			if (args.PlayerId != _playerId) return;
			RepaintSocialControls(_playerId);
		}

		private void RemovedFromFriendsCallback(EventArgs obj)
		{
			var args = (SocialPlayerInfoEventArgs)obj;

			if (args.PlayerInfo.PlayerId != _playerId) return;
			RepaintSocialControls(_playerId);
		}

		private void RemoveFriendCallback(EventArgs obj)
		{
			var args = (SocialCallbackEventArgs)obj;

			// A failed reply leaves the controls as they were.
			if (args.IsSuccess && args.PlayerId == _playerId)
			{
				RepaintSocialControls(_playerId);
			}
		}

		private void InviteAcceptedCallback(EventArgs obj)
		{
			var args = (SocialPlayerInfoEventArgs)obj;

			if (args.PlayerInfo.PlayerId != _playerId) return;
			RepaintSocialControls(_playerId);
		}

		private void InviteCancelledCallback(EventArgs obj)
		{
			var args = (SocialPlayerInfoEventArgs)obj;

			if (args.PlayerInfo.PlayerId != _playerId) return;
			RepaintSocialControls(_playerId);
		}

		private void SendInviteCallback(EventArgs obj)
		{
			var args = (SocialCallbackEventArgs)obj;

			// Only a successful reply for this player moves the state, normally to InviteSent.
			if (args.IsSuccess && args.PlayerId == _playerId)
			{
				RepaintSocialControls(_playerId);
			}
		}

		private void InviteDeclinedCallback(EventArgs obj)
		{
			var args = (SocialPlayerInfoEventArgs)obj;

			if (args.PlayerInfo.PlayerId != _playerId) return;
			RepaintSocialControls(_playerId);
		}

		private void GetPlayerInfoCallback(EventArgs obj)
		{
			// Only an info reply for the viewed player replaces _playerInfo.
			var args = (SocialGetPlayerInfoEventArgs)obj;

			if (args.PlayerInfo == null || args.PlayerInfo.PlayerId != _playerId) return;
			_playerInfo = args.PlayerInfo;
			_chatWithPlayer.enabled = true;
		}

		/// <summary>
		/// Each call flips the hint box between shown and hidden.
		/// </summary>
		public void ShowHint()
		{
			_visibleController.Toogle();
		}
	}
}
