/*
 * Runs VK sign-in through an embedded web page. Authentication builds the oauth.vk.com authorize
 * URL with the shared VkHelper generator, subscribes two static handlers to the global WebView
 * load events and loads the URL into the platform's web view. Each finished page is checked
 * against the blank.html# redirect; other pages are shown to the user. When the redirect is
 * reached, the handlers unsubscribe, cache and cookies are cleared, and the URL fragment is parsed
 * and reported to the platform adapter as success or failure.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Social;
using Assets.VkApiForMobile.Scripts.PlatformAdapters;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using VoxelBusters.NativePlugins;
using WebView = VoxelBusters.NativePlugins.WebView;

namespace Assets.VkApiForMobile.Scripts.Helpers
{
	public static class WebViewVkAuth
	{
		private static WebView.WebViewEvent PageLoaded;
		private static WebView.WebViewFailedLoad PageLoadFailed;

		private static WebView.WebViewFailedLoad OnAuthenticationComplatedFailed;
		private static WebView.WebViewEvent OnAuthenticationComplated;
		private static WebView.WebViewEvent PageAppear;
		private static WebView.WebViewFailedLoad LoadFailed;

		public static void ClearCache()
		{
			var tempWebView = VkSocialPlatform.GetWebView();
			tempWebView.ClearCache();
		}

		public static void Authentication(VkSocialPlatform platform)
		{
			VkSettings settings = platform.Settings;

			var requestGenerator = VkHelper.GetGenerator();

			// SetRootUri resets the shared generator, so the URL is complete only once this chain
			// has run; ToString must be read before anything else uses the generator.
			requestGenerator
				.SetRootUri("https://oauth.vk.com/")
				.SetRequestMetod("authorize")
				.AddParam("client_id", settings.VkAppId)
				.AddParam("scope", settings.Scopes)
				.AddParam("display", "mobile")
				.AddParam("redirect_uri", "https://oauth.vk.com/blank.html")
				.AddParam("v", settings.apiVersion)
				.AddParam("response_type", "token");

			string authUrl = requestGenerator.ToString();

			WebView.DidFinishLoadEvent += OnAuthenticationCompleted;
			WebView.DidFailLoadWithErrorEvent += OnAuthenticationCompletedWithError;

			Debug.Log("Url:" + authUrl);
			var tempWebView = VkSocialPlatform.GetWebView();
			tempWebView.LoadRequest(authUrl);
		}

		private static void OnAuthenticationCompletedWithError(WebView webview, string error)
		{
			// These events fire for every WebView, so only the one named "VkWebView" is handled.
			if (webview.name != "VkWebView")
			{
				return;
			}

			WebView.DidFailLoadWithErrorEvent -= OnAuthenticationCompletedWithError;
			WebView.DidFinishLoadEvent -= OnAuthenticationCompleted;
			Debug.LogError(error);
			webview.Hide();

			var platform = (VkSocialPlatform)SocialManager.Instance.GetPlatform("VkSocialPlatform");
			var adapter = (IInternalVkPlatformAdapter)platform.PlatformAdapter;
			// Load errors carry no VK error code, so a fixed "unknown_error" pair is reported.
			adapter.OnFailedAuthenticated("unknown_error", "unknown_error");
		}

		private static void OnAuthenticationCompleted(WebView webview)
		{
			if (webview.name != "VkWebView")
			{
				return;
			}

			string url = webview.URL;
			// Only the part before '#' is logged, which leaves the fragment with the token out of
			// the log.
			Debug.Log("OnAuthenticationCompletedCall: " + url.Split('#')[0]);

			const string SPLIT_STR = "https://oauth.vk.com/blank.html#";

			if (url.StartsWith(SPLIT_STR, StringComparison.Ordinal))
			{
				WebView.DidFinishLoadEvent -= OnAuthenticationCompleted;
				WebView.DidFailLoadWithErrorEvent -= OnAuthenticationCompletedWithError;
				webview.ClearCache();
				webview.EvaluateJavaScriptFromString(Resources.Load<TextAsset>("js/DeleteAllCookies").text);
				webview.Hide();
				OnAuthenticationCompleted(url, SPLIT_STR);
			}
			else
			{
				// Any page other than the redirect, such as the login form, is made visible for
				// the user.
				webview.Show();
			}
		}

		private static void OnAuthenticationCompleted(string url, string splitStr)
		{
			var platform = (VkSocialPlatform)SocialManager.Instance.GetPlatform("VkSocialPlatform");
			var adapter = (IInternalVkPlatformAdapter)platform.PlatformAdapter;

			// Parsing starts right after the prefix:
			// "...blank.html#access_token=abc&expires_in=86400&user_id=5" yields access_token=abc,
			// expires_in=86400, user_id=5.
			Dictionary<string, string> data = VkHelper.ParseResponseUrl(url, splitStr.Length);

			if (!data.ContainsKey("error"))
			{
				int expiresIn = 0;
				// An unparsable value leaves expiresIn at 0; a missing key here or below throws
				// KeyNotFoundException.
				int.TryParse(data["expires_in"], out expiresIn);

				adapter.OnSuccessAuthenticated(data["access_token"], expiresIn, data["user_id"]);
			}
			else
			{
				adapter.OnFailedAuthenticated(data["error"], data["error_description"]);
			}
		}
	}
}
