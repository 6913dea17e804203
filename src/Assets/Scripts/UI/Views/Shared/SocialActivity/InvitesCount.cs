/*
 * Keeps a badge showing SocialModel's pending invite count up to date. While enabled, it listens
 * for single and batch accept or decline replies, for incoming invites and for accepted-invite
 * events. Each of these ends in Repaint, which reads the count from the model again. Reply
 * handlers repaint only on success, while the two event handlers always repaint. Subscriptions are
 * added in OnEnable and removed in OnDisable.
 */
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity
{
	internal class InvitesCount : MonoBehaviour
	{
		[SerializeField] private Text _invitesCountLabel;
		[SerializeField] private GameObject _root;

		#region UIMethods

		private void OnEnable()
		{
			SocialModel.Instance.AddCallback("DeclineInvite", DeclineInviteCallback);
			SocialModel.Instance.AddCallback("AcceptInvite", AcceptInviteCallback);
			SocialModel.Instance.AddCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
			SocialModel.Instance.AddCallback("DeclineInviteBatch", DeclineInviteBatchCallback);
			SocialModel.Instance.AddCallback("EvtAcceptInvite", InviteAcceptedCallback);
			SocialModel.Instance.AddCallback("EvtInvite", InviteReceivedCallback);

			// Repaints at once because the count may have changed while the badge was disabled and
			// no callbacks were registered.
			Repaint();
		}

		private void OnDisable()
		{
			// Guards against reaching SocialModel.Instance when the model is not initialized.
			if(SocialModel.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("DeclineInvite", DeclineInviteCallback);
				SocialModel.Instance.RemoveCallback("AcceptInvite", AcceptInviteCallback);
				SocialModel.Instance.RemoveCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
				SocialModel.Instance.RemoveCallback("DeclineInviteBatch", DeclineInviteBatchCallback);
				SocialModel.Instance.RemoveCallback("EvtAcceptInvite", InviteAcceptedCallback);
				SocialModel.Instance.RemoveCallback("EvtInvite", InviteReceivedCallback);
			}
		}

		#endregion

		#region Methods

		private void Repaint()
		{
			var count = SocialModel.Instance.GetInvitesCount();

			// A count of zero or less hides the whole badge rather than showing 0. For example, a
			// count of 3 activates the root and sets the label to 3.
			if (count > 0)
			{
				_root.SetActive(true);
				_invitesCountLabel.text = count.ToString();
			}
			else
			{
				_root.SetActive(false);
			}
		}

		#endregion

		#region Callbacks

		private void InviteAcceptedCallback(object obj)
		{
			Repaint();
		}

		private void DeclineInviteBatchCallback(object obj)
		{
			SocialIdsListEventArgs args = (SocialIdsListEventArgs)obj;

			if (args.IsSuccess)
			{
				Repaint();
			}
		}

		private void AcceptInviteBatchCallback(object obj)
		{
			SocialIdsListEventArgs args = (SocialIdsListEventArgs)obj;

			if (args.IsSuccess)
			{
				Repaint();
			}
		}

		private void AcceptInviteCallback(object obj)
		{
			SocialCallbackEventArgs args = (SocialCallbackEventArgs)obj;

			if (args.IsSuccess)
			{
				Repaint();
			}
		}

		private void DeclineInviteCallback(object obj)
		{
			SocialCallbackEventArgs args = (SocialCallbackEventArgs)obj;

			if (args.IsSuccess)
			{
				Repaint();
			}
		}

		private void InviteReceivedCallback(object obj)
		{
			SocialPlayerInfoEventArgs args = (SocialPlayerInfoEventArgs)obj;

			Repaint();
		}

		#endregion
	}
}
