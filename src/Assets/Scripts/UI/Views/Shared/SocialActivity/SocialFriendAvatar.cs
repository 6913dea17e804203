using Assets.Multiplayer.Social;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Header;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity
{
	/// <summary>
	/// A player as shown in the social lists and the chat header: avatar with hat, name, online
	/// status and VIP mark. A player reported for a bad name or avatar gets the replacements.
	/// </summary>
	public class SocialFriendAvatar : MonoBehaviour
	{
		private const string OnlineState = "Online";
		private const string OfflineState = "Offline";

		[SerializeField] private AvatarView _avatar;
		[SerializeField] private TextMeshProUGUI _nameLabel;
		[SerializeField] private MultiComponentState _status;
		[SerializeField] private GameObject _vipObj;

		public SocialPlayerInfo PlayerInfo { get; private set; }

		/// <param name="hideStatus">Hides the online status, for places where it means nothing.</param>
		public void Repaint(SocialPlayerInfo playerInfo, bool hideStatus)
		{
			PlayerInfo = playerInfo;
			if (playerInfo == null)
			{
				if (_avatar != null) _avatar.Clear();
				if (_nameLabel != null) _nameLabel.text = string.Empty;
				return;
			}

			string avatarUrl = null;
			if (playerInfo.Avatars != null)
				playerInfo.Avatars.TryGetValue(AvatarView.AvatarSizes.Small, out avatarUrl);

			string playerName = playerInfo.Name;
			if (AbusedManager.IsInitialized)
			{
				var abused = AbusedManager.Instance.GetAbused(playerInfo.PlayerId);
				playerName = abused.GetName(playerName);
				avatarUrl = abused.GetAvatarURL(avatarUrl);
			}

			if (_nameLabel != null)
				_nameLabel.text = playerName;

			if (_avatar != null)
			{
				_avatar.CancelLoad();
				_avatar.LoadAvatar(avatarUrl);

				string hatId = null;
				if (playerInfo.SelectedItems != null)
					playerInfo.SelectedItems.TryGetValue("hat", out hatId);
				_avatar.SetHat(hatId);
			}

			if (_status != null)
			{
				_status.gameObject.SetActive(!hideStatus);
				if (!hideStatus)
					_status.Activate(playerInfo.IsOnline ? OnlineState : OfflineState);
			}

			if (_vipObj != null)
				_vipObj.SetActive(playerInfo.IsVip);
		}

		private void OnDestroy()
		{
			if (_avatar != null)
				_avatar.CancelLoad();
		}
	}
}
