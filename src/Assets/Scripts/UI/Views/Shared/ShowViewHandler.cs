/*
 * Static helpers that open common screens: the player's own profile as a unique view, and any view
 * type wrapped in a pooled ContentDialog with a translated title, an optional init callback and a
 * close button that can be shown or hidden.
 */
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.Scripts.UI.Views.UIPool;
using System;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using Assets.Scripts.Helpers;
using Assets.Scripts.Logs;
using Assets.Scripts.Services.Resources;

namespace Assets.Scripts.UI.Views.Shared
{
	internal static class ShowViewHandler
	{
		public static void ShowOwnProfileActivity()
		{
			UINavigationHelper.ShowUnique<ProfileActivity>(null);
		}

		public static void ShowContentDialog<T>(
			string mapName,
			string titleLocalizationKey,
			Action<ContentDialog, UnityEngine.GameObject> initializeCallback = null,
			bool isCloseVisible = true,
			Action showCompletedCallback = null,
			bool logScreen = false) where T : UIView
		{
			// Screens shown before the lobby are reported to the remote log, so a stuck sign-in can be traced.
			if (logScreen && RemoteLogger.IsInitialized)
				RemoteLogger.Instance.LogMessage("screen_shown", mapName);

			// The dialog comes from the pool and is set up before Show; showCompletedCallback runs
			// from the navigator's completion callback, which ignores the view passed to it.
			var contentDialog = UINavigatorData.GetViewByType<ContentDialog>();
			contentDialog.Initialize<T>(mapName, ResourcesService.Translate(titleLocalizationKey), initializeCallback);
			contentDialog.ChangeCloseButtonVisibility(isCloseVisible);

			NavigationController.Instance.Show(contentDialog, view =>
			{
				showCompletedCallback?.Invoke();
			});
		}
	}
}
