using System.Collections;
using Assets.Multiplayer.Social;
using Assets.Scripts.GameTableUI.Views.Views.Shared.VKFriendsList;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.UI.Views.Shared.EventSystem
{
	/// <summary>
	/// Full list of the player's VK friends, in rows of three. It is filled from the social model
	/// when loaded and again whenever the VK friends are reloaded while it is open.
	/// </summary>
	public class FriendsListVKActivity : BaseUIView
	{
		[SerializeField] private InfiniteScrollRect _scroll;
		[SerializeField] private GameObject _emptyObj;

		private FriendsListVKScrollAdapter _adapter;

		public void OnCloseButtonClicked()
		{
			Close();
		}

		protected override IEnumerator LoadData()
		{
			if (_adapter == null)
			{
				_adapter = new FriendsListVKScrollAdapter(_scroll, ResourcesSystem.GetPrefab);
				_scroll.SetAdapter(_adapter);
			}

			// Removing first keeps one subscription when the view is loaded again without a remove.
			SocialModel.Instance.VKLoadFriendsCallbackReceived -= OnFriendsLoaded;
			SocialModel.Instance.VKLoadFriendsCallbackReceived += OnFriendsLoaded;

			_scroll.SetActive(true);
			Repaint();
			yield break;
		}

		public override IEnumerator Remove()
		{
			if (InstanceBase<SocialModel>.IsInitialized)
			{
				SocialModel.Instance.VKLoadFriendsCallbackReceived -= OnFriendsLoaded;
			}

			if (_scroll.IsAwakeComplete)
			{
				_scroll.SetActive(false);
			}

			return base.Remove();
		}

		private void OnFriendsLoaded(bool success)
		{
			if (success)
			{
				Repaint();
			}
		}

		private void Repaint()
		{
			IUserProfile[] friends = SocialModel.Instance.GetFriendsVK();

			if (_emptyObj != null)
			{
				_emptyObj.SetActive(friends.Length == 0);
			}

			_adapter.Repaint(friends);
		}
	}
}
