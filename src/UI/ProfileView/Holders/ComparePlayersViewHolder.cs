/*
 * Shows several players side by side: player i gets avatar slot i and statistics slot i. Names and
 * avatars always pass through the player's abused record from AbusedManager. An AbuseChanged
 * notification reloads the matching slot.
 */
using Assets.Scripts.Models.Profile;
using Assets.Scripts.UI.ProfileView.Holders;
using UI.ProfileView.View;
using UnityEngine;
using Assets.Scripts.Attributes;
using Assets.Multiplayer;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Body;
using Zentenex.Modules.InfiniteScroll;

namespace UI.ProfileView.Holders
{
	public class ComparePlayersViewHolder : ViewHolder
	{
		[SerializeField]
		private AvatarViewWaiting[] _avatarViews;
		[SerializeField]
		private StatisticsView[] _statisticsViews;
		private ProfileUserInfo[] _users;

		[InjectInstanceBase]
		private MultiplayerController _multiplayerController;

		[InjectInstanceBase]
		private MultiplayerModel _multiplayerModel;

		[InjectInstanceBase]
		private AbusedManager _abusedManager;

		protected ComparePlayersViewHolder()
		{
			// Injection runs from the constructor, before OnEnable, SetData or SetAvatar read the
			// attributed fields.
			this.InjectInstanceBase();
		}

		private void OnEnable()
		{
			// Removing first prevents a double subscription when the holder is enabled again.
			AbusedManager.AbuseChanged -= OnAbusedChanged;
			AbusedManager.AbuseChanged += OnAbusedChanged;
		}

		private void OnDisable()
		{
			AbusedManager.AbuseChanged -= OnAbusedChanged;
		}

		/// <summary>
		/// Cancels pending avatar loads for every assigned slot.
		/// </summary>
		private void OnDestroy()
		{
			foreach (AvatarViewWaiting view in _avatarViews)
			{
				if (view != null)
				{
					view.CancelLoad();
				}
			}
		}

		/// <summary>
		/// Both view arrays must be at least as long as users. The array is kept so OnAbusedChanged
		/// can find a player's slot.
		/// </summary>
		public void SetData(params ProfileUserInfo[] users)
		{
			for (int i = 0; i < users.Length; i++)
			{
				ProfileUserInfo info = users[i];

				SetAvatar(_avatarViews[i], info);

				StatisticsView view = _statisticsViews[i];
				view.SetData(info);
			}

			_users = users;
		}

		private void SetAvatar(AvatarViewWaiting view, ProfileUserInfo user)
		{
			var abused = _abusedManager.GetAbused(user.PlayerId);
			view.SetNickname(abused.GetName(user.PlayerName));

			// A ready avatar image is shown directly. Otherwise any pending load is cancelled
			// before a new load from the URL starts.
			if (user.Avatar != null)
			{
				view.SetAvatar(abused.GetAvatar(user.Avatar));
			}
			else
			{
				view.CancelLoad();
				view.LoadAvatar(abused.GetAvatarURL(user.AvatarUrl));
			}

			// A missing hat entry leaves hatId null.
			user.SelectedItems.TryGetValue("hat", out string hatId);
			view.SetHat(hatId);
		}

		private void OnAbusedChanged(string playerId, AbusedManager.Abused abused)
		{
			for (int i = 0; i < this._users.Length; i++)
			{
				var user = this._users[i];
				if (user.PlayerId != playerId)
					continue;

				// Always reloads from the URL, even for a slot first filled from a ready image.
				// Only the first slot with this player id is updated.
				var newURL = abused.GetAvatarURL(user.AvatarUrl);

				this._avatarViews[i].CancelLoad();
				this._avatarViews[i].LoadAvatar(newURL);
				this._avatarViews[i].SetNickname(abused.GetName(user.PlayerName));
				break;
			}
		}
	}
}
