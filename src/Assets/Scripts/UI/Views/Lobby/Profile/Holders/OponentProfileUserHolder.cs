/*
 * Fills an opponent profile row with avatar, hat, name, referral code, comparison and report
 * controls. The avatar and name are passed through the opponent's AbusedManager entry before they
 * are shown. SetData stores the opponent. While the component is enabled, an AbuseChanged
 * subscription lets OnAbusedChanged re-run the name and avatar through the new entry for that same
 * player.
 */
using System;
using Assets.Scripts.Models.Profile;
using Assets.Scripts.UI.ProfileView.Holders;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Header;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using TMPro;
using UI.ProfileView.Holders;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Profile.Holders
{
	public class OponentProfileUserHolder : ViewHolder
	{
		[SerializeField] private AvatarView _avatar;
		[SerializeField] private TextMeshFieldWithCopyBtnViewHolder _referalIdField;
		[SerializeField] private TextMeshProUGUI _userName;
		[SerializeField] private ComparePlayersViewHolder _comparePlayers;
		[SerializeField] private ReportPlayerViewHolder _reportPlayer;

		[NonSerialized] private ProfileUserInfo _opponent;

		public void SetData(ProfileUserInfo mainUser, ProfileUserInfo oponent, string messageIfCopy,
			Action onReportBtnClick, Action onGetDialogCallback)
		{
			_opponent = oponent;
			// Any earlier avatar load is cancelled before one of the three branches below sets a
			// local avatar, starts a URL load or clears the avatar.
			_avatar.CancelLoad();
			AbusedManager.Abused abused = InstanceBase<AbusedManager>.Instance.GetAbused(oponent.PlayerId);

			if (oponent.Avatar != null)
			{
				var avatar = abused.GetAvatar(oponent.Avatar);
				_avatar.SetAvatar(avatar);
			}
			else if (oponent.Avatar == null && !string.IsNullOrEmpty(oponent.AvatarUrl))
			{
				var avatarUrl = abused.GetAvatarURL(oponent.AvatarUrl);
				_avatar.LoadAvatar(avatarUrl);
			}
			else
			{
				_avatar.SetAvatar(null);
			}

			_referalIdField.SetData(oponent.ReferralCode, messageIfCopy);

			var playerName = abused.GetName(oponent.PlayerName);
			_userName.text = playerName;

			_comparePlayers.SetData(new[] {mainUser, oponent});
			_reportPlayer.SetData(oponent.PlayerId, onReportBtnClick, onGetDialogCallback);

			// TryGetValue leaves hatName null when the opponent has no "hat" entry, so SetHat
			// receives null in that case.
			oponent.SelectedItems.TryGetValue("hat", out string hatName);
			_avatar.SetHat(hatName);
		}

		/// <summary>
		/// Only enables or disables the report control; the row's own GameObject is left as it is.
		/// </summary>
		internal override void SetActive(bool value)

		{
			_reportPlayer.enabled = value;
		}

		private void OnEnable()
		{
			// Removing before adding guarantees at most one subscription of this handler, however
			// often OnEnable runs.
			AbusedManager.AbuseChanged -= OnAbusedChanged;
			AbusedManager.AbuseChanged += OnAbusedChanged;
		}

		private void OnDisable()
		{
			AbusedManager.AbuseChanged -= OnAbusedChanged;
		}

		/// <summary>
		/// Events arrive for every player; only a change whose playerId matches the current
		/// opponent reapplies this row's filter.
		/// </summary>
		private void OnAbusedChanged(string playerId, AbusedManager.Abused abused)
		{
			if (_opponent == null || _opponent.PlayerId != playerId)
			{
				return;
			}

			if (!string.IsNullOrEmpty(abused.BadNickname))
			{
				_userName.text = abused.GetName(_opponent.PlayerName);
			}

			if (!string.IsNullOrEmpty(abused.BadAvatarURL))
			{
				_avatar.SetAvatar(abused.GetAvatar(_opponent.Avatar));
			}
		}
	}
}
