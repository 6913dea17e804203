using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Assets.VkApiForMobile.Scripts.Helpers;
using Assets.Scripts.Logs;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.VkApiForMobile.Scripts.PlatformAdapters
{
	public class IosVkPlatformAdapter : IInternalVkPlatformAdapter
	{
		private readonly VkSocialPlatform _platform;

		public IosVkPlatformAdapter(VkSocialPlatform platform)
		{
			_platform = platform;
		}

		public void Authentication()
		{
			bool haveVkApp = _IsVkAppPresent();
			VkSettings settings = _platform.Settings;

			Analytics.CustomEvent(
				"auth_vk", 
				new Dictionary<string, object>
				{
					{ "have_app", haveVkApp }
				}
			);

			if (settings.forceOAuth || !haveVkApp)
			{
				WebViewVkAuth.Authentication(_platform);
			}
			else
			{
				// Unlike the web flow, which passes settings.Scopes straight through, this path
				// expands the scopes into a comma-separated name list.
				string scopes = string.Join(",", Scopes.GenerateScopeList(settings.Scopes));

				var request = VkHelper.GetGenerator().
					SetRootUri("vkauthorize://").
					SetRequestMetod("authorize").
					AddParam("sdk_version", "1.3.16").
					AddParam("client_id", settings.VkAppId).
					AddParam("scope", scopes).
					AddParam("revoke", settings.revoke.ToInt()).
					AddParam("v", settings.apiVersion);

				string requestUrl = request.ToString();
				// Hands the URL to native code; this method itself returns no result.
				_VkAuthorization(requestUrl);
			}
		}

		public void OnSuccessAuthenticated(string token, int expiresIn, string id)
		{
			VkToken.UpdateToken(token, expiresIn, id);

			((IInternalVkLocalUser)_platform.localUser).OnSuccessAuthenticated(id);

			if (Debug.isDebugBuild)
			{
				NPBinding.UI.ShowToast(
					"Вы успешно авторизованны! Ваш id: " + _platform.localUser.id,
					VoxelBusters.NativePlugins.eToastMessageLength.LONG);
			}
		}

		public void OnFailedAuthenticated(string error, string errorDescription)
		{
			VkToken.Clear();

			string[] trashFromUnsuccessAuthReasons = 
			{
				"Canceled",
				"User canceled request",
				"User denied your request"
			};

			// Listed cancellation descriptions are not sent remotely; other failures are sent only
			// when RemoteLogger is initialised.
			if (RemoteLogger.IsInitialized && Array.IndexOf(trashFromUnsuccessAuthReasons, errorDescription) == -1)
			{
				string message = string.Format("Error auth: \"{0}\". Description: \"{1}\"", error, errorDescription);
				RemoteLogger.Instance.LogMessage("vk_auth_error", message);
			}

			((IInternalVkLocalUser)_platform.localUser).OnFailedAuthenticated(error);
		}

		public void SingOut()
		{
			VkToken.Clear();
			((IInternalVkLocalUser)_platform.localUser).OnSignOuted();
            
			bool haveApp = _IsVkAppPresent();

			// Same three cases as Android: native logout, cache clear when no app, or nothing for
			// forced OAuth with the app present.
			if (!_platform.Settings.forceOAuth && haveApp)
			{
				_doLogOutUser();
			}
			else if (!haveApp)
			{
				WebViewVkAuth.ClearCache();
			}
		}

		#region Calls from native library

		/// <summary>
		/// "__Internal" binds these functions to native code linked into the app binary itself.
		/// </summary>
		[DllImport("__Internal")]
		private static extern void _VkAuthorization(string authUrl);

		[DllImport("__Internal")]
		private static extern void _doLogOutUser();

		[DllImport("__Internal")]
		private static extern bool _IsVkAppPresent();

		#endregion
	}
}
