/*
 * Handles VK sign-in on platforms other than Android and iOS, always through WebViewVkAuth.
 * Success updates VkToken and the local user, and failure is logged to the Unity console before
 * the local user is notified.
 */
using Assets.VkApiForMobile.Scripts.Helpers;
using UnityEngine;
using VoxelBusters.NativePlugins;
using WebView = VoxelBusters.NativePlugins.WebView;

namespace Assets.VkApiForMobile.Scripts.PlatformAdapters
{
	public class OtherPlatformVkAdapter : IInternalVkPlatformAdapter
	{
		private readonly VkSocialPlatform _platform;
		private UniWebView _webView;

		public OtherPlatformVkAdapter(VkSocialPlatform platform)
		{
			_platform = platform;
		}

		public void Authentication()
		{
			WebViewVkAuth.Authentication(_platform);
		}

		public void SingOut()
		{
			// Only the token and local user state are reset; the web view cache is left as is.
			VkToken.Clear();
			((IInternalVkLocalUser)_platform.localUser).OnSignOuted();
		}

		public void OnSuccessAuthenticated(string token, int expiresIn, string id)
		{
			VkToken.UpdateToken(token, expiresIn, id);
			
			((IInternalVkLocalUser)_platform.localUser).OnSuccessAuthenticated(id);

			if (UnityEngine.Debug.isDebugBuild)
			{
				NPBinding.UI.ShowToast(
					"Вы успешно авторизованны! Ваш id: " + _platform.localUser.id,
					eToastMessageLength.LONG);
			}
		}

		public void OnFailedAuthenticated(string error, string errorDescription)
		{
			// Unlike the mobile adapters, this does not clear VkToken and logs every failure,
			// including cancellations.
			string message = string.Format("Error auth: \"{0}\". Description: \"{1}\"", error, errorDescription);
			UnityEngine.Debug.LogError(message);
			((IInternalVkLocalUser)_platform.localUser).OnFailedAuthenticated(error);
		}
	}
}
