/*
 * Signs in to VK on Android. When the VK app is installed and OAuth is not forced, it uses a Java
 * plugin object; otherwise it uses WebViewVkAuth. Success and failure results update the stored
 * token and the platform's local user, and failures are also sent to the remote logger.
 */
using System;
using System.Collections.Generic;
using Assets.VkApiForMobile.Scripts.Helpers;
using Assets.Scripts.Logs;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.VkApiForMobile.Scripts.PlatformAdapters
{
	public class AndroidVkPlatformAdapter : IInternalVkPlatformAdapter
	{
		private readonly AndroidJavaObject _javaObject;
		private readonly VkSocialPlatform _platform;

		public AndroidVkPlatformAdapter(VkSocialPlatform platform)
		{
			_javaObject = new AndroidJavaObject("com.calrorix.vkunityplugin.Initializer");
			_platform = platform;
		}

		/// <summary>
		/// Each read makes a fresh static call into Java.
		/// </summary>
		private bool HaveVkApp { get { return _javaObject.CallStatic<bool>("isVkAppPresent"); } }
		
		public void Authentication()
		{
			bool haveApp = HaveVkApp;
			var settings = _platform.Settings;

			Analytics.CustomEvent(
				"auth_vk",
				new Dictionary<string, object>
				{
					{ "have_app", haveApp }
				}
			);

			if (settings.forceOAuth || !haveApp)
			{
				WebViewVkAuth.Authentication(_platform);
			}
			else
			{
				// The plugin fields are set before Init, which then starts the native sign-in with
				// them.
				string scopes = string.Join(",", Scopes.GenerateScopeList(settings.Scopes));
				_javaObject.Set("Scopes", scopes);
				_javaObject.Set("AppId", settings.VkAppId.ToString());
				// ToInt gives '1' or '0', and the plugin receives that as a string.
				_javaObject.Set("RevokeAccess", settings.revoke.ToInt().ToString());
				_javaObject.Call("Init");
			}
		}

		public void SingOut()
		{
			VkToken.Clear();
			((IInternalVkLocalUser)_platform.localUser).OnSignOuted();

			bool haveApp = HaveVkApp;

			// App present and OAuth not forced: native logout. No app: the web view cache is
			// cleared. Forced OAuth with the app present: nothing further happens.
			if (!_platform.Settings.forceOAuth && haveApp)
			{
				_javaObject.Call("Logout", _platform.Settings.VkAppId.ToString());
			}
			else if (!haveApp)
			{
				WebViewVkAuth.ClearCache();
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

			// Cancellations in the list above are not sent remotely, and other failures are sent
			// only once RemoteLogger is initialised; the local user is notified in every case.
			if (RemoteLogger.IsInitialized && Array.IndexOf(trashFromUnsuccessAuthReasons, errorDescription) == -1)
			{
				string message = string.Format("Error auth: \"{0}\". Description: \"{1}\"", error, errorDescription);
				RemoteLogger.Instance.LogMessage("vk_auth_error", message);
			}

			((IInternalVkLocalUser)_platform.localUser).OnFailedAuthenticated(error);
		}
	}
}
