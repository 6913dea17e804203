using System.Collections.Generic;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using UINavigator.Core;

namespace Assets.Scripts.LobbyUI
{
	/// <summary>
	/// The lobby's no-connection message. Views and scenes lock it under their own key while they
	/// must not be covered; a Show asked for while locked waits until the last lock is released.
	/// </summary>
	internal static class LobbyNoConnectionsController
	{
		private const string TitleKey = "MESSAGE_WARNING_HEADER";
		private const string TextKey = "CONNECTION_BAD_MESSAGE";

		private static readonly HashSet<string> _locks = new HashSet<string>();
		private static bool _isShowPending;

		public static bool IsShow { get; private set; }

		public static bool IsLocked
		{
			get { return _locks.Count > 0; }
		}

		public static void Lock(string key, bool isLock)
		{
			if (isLock)
			{
				_locks.Add(key);
				return;
			}

			_locks.Remove(key);
			if (_isShowPending && !IsLocked)
			{
				Show();
			}
		}

		public static void Show()
		{
			if (IsShow)
			{
				return;
			}

			if (IsLocked || !NavigationController.IsInitialized)
			{
				_isShowPending = true;
				return;
			}

			_isShowPending = false;
			IsShow = true;

			// No close button: the message goes away only when the connection is back.
			ShowViewHandler.ShowContentDialog<CommonMessageView>(DialogMapName.NoConnectionDialog, TitleKey, (contentDialog, go) =>
			{
				go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>
				{
					{ CommonMessageView.TextKey, ResourcesService.Translate(TextKey) },
					{ CommonMessageView.ShowSpinnerKey, true }
				});
			}, false);
		}

		public static void Hide()
		{
			_isShowPending = false;
			if (!IsShow)
			{
				return;
			}

			IsShow = false;
			if (NavigationController.IsInitialized)
			{
				NavigationController.Instance.Hide(DialogMapName.NoConnectionDialog);
			}
		}
	}
}
