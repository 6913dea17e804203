/*
 * An avatar slot that can show a waiting placeholder: a translucent null avatar with no nickname
 * and no hat. SetPlayerData cancels any pending load, sets the nickname, clears the sprite, then
 * loads from the given URL. The nickname block's alpha follows whether the name text is enabled.
 * UpdateCache looks up the name text and block by child name when they are not assigned, unless
 * the flag says the prefab has no block.
 */
using Assets.Scripts.UI.Views.Lobby.Header;
using Zentenex.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Extensions;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.UI.Views.Lobby.Body
{
	internal class AvatarViewWaiting : AvatarView
	{

		public string PlayerName
		{
			get
			{
				return this._playerNameTextComponent.text;
			}
			set
			{
				if (_playerNameTextComponent == null)
					return;
				// An empty or null name disables the text but keeps the previous string in it.
				if (string.IsNullOrEmpty(value))
				{
					_playerNameTextComponent.enabled = false;
				}
				else
				{
					_playerNameTextComponent.text = value;
					_playerNameTextComponent.enabled = true;
				}
				this.PlayerNameBlockActive = _playerNameTextComponent.enabled;
			}
		}

		public bool PlayerNameBlockActive
		{
			set
			{
				if (_playerNameBlockComponent == null)
					return;
				Color c = _playerNameBlockComponent.color;
				// The block is hidden through alpha 0 rather than deactivated, so its object stays
				// active.
				c.a = value ? 1f : 0f;
				_playerNameBlockComponent.color = c;
			}
		}

		public override Vector3 Size
		{
			get
			{
				return this.transform.localScale;
			}
			set
			{
				this.transform.localScale = value;
			}
		}

		protected override void UpdateCache()
		{
			base.UpdateCache();
			// The lookup result is used without a null check, so the prefab needs a "NicknameText"
			// child.
			if (_playerNameTextComponent == null)
				_playerNameTextComponent = transform.FindChildDeep("NicknameText").GetComponent<TextMeshProUGUI>();
			if (_playerNameBlockComponent == null && !_notHaveNameBlockComponent)
			{
				var block = transform.FindChildDeep("Nickname");
				if (block != null)
					_playerNameBlockComponent = block.GetComponent<Image>();
			}
		}

		public override void Awake()
		{
			base.Awake();
			if (this.AvatarSprite == null ||
				this.AvatarSprite == AvatarView.NullAvatar)
			{
				SetAvatar(NullAvatar);
				this.SetWaitingStub();
			}
		}

		public void SetPlayerData(string playerName, string avatarUrl = null)
		{
			this.CancelLoad();
			this.SetNickname(playerName);
			// Clearing before LoadAvatar keeps the previous player's sprite from staying on
			// screen.
			this.SetAvatar(null);
			this.LoadAvatar(avatarUrl);
		}

		public void SetNickname(string nickname)
		{
			PlayerName = nickname;
		}

		public override void SetAvatar(Sprite avatar)
		{
			if (this.IsDestroy())
			{
				return;
			}
			base.SetAvatar(avatar);
			// White undoes the translucent tint that SetWaitingStub applies.
			AvatarIconColor = Color.white;
		}

		public void SetWaitingStub()
		{
			if (this.IsDestroy())
			{
				return;
			}
			this.CancelLoad();
			this.PlayerName = string.Empty;
			this.Avatar = this.AvatarSprite = NullAvatar;
			// The stub tint keeps full colour at alpha 112 of 255, about 44%.
			AvatarIconColor = _waitStubColor;
			this.SetHat(null);
		}

		public override void Clear()
		{
			// The cache is refreshed first so the name components are found before the stub writes
			// to them.
			this.UpdateCache();
			this.SetWaitingStub();
		}
		[SerializeField]
		private TextMeshProUGUI _playerNameTextComponent;
		[SerializeField]
		private bool _notHaveNameBlockComponent;
		[SerializeField]
		[ConditionalHide("_notHaveNameBlockComponent", true, true)]
		private Image _playerNameBlockComponent;
		static Color32 _waitStubColor = new Color32(255, 255, 255, 112);
	}
}
