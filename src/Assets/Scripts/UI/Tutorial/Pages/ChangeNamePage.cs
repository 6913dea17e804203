/*
 * Lobby step that has the player choose a name. Action first tries a name from the social
 * platform, then from the native game services, applies it through the lobby manager, and opens
 * the change-name dialog prefilled with it. The dialog's open callback stores the button to
 * highlight; Action waits for that and for the dialog to be current. The local UpdatePage then
 * keeps the mask on until the close callback reports a new name. That close callback starts a
 * separate coroutine that stops ActionCoroutine, hides the view and yields to the stored callback,
 * so the page ends from outside Action.
 */
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Social;
using Assets.VkApiForMobile.Scripts;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using VoxelBusters.NativePlugins;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class ChangeNamePage : BasePage
	{
		private GameObject _changeNameMask;

		/// <summary>
		/// Kept for Callback, since Action itself never invokes it.
		/// </summary>
		private Func<BasePage, IEnumerator> _callback;

		/// <summary>
		/// Set only by the close handler and read by the click loop in UpdatePage.
		/// </summary>
		private bool _isNameChanged;

		public ChangeNamePage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			_callback = callback;

			PageView.ChangeArrowVisibility(false);
			PageView.ChangeContentPosition(TutorialView.ContentPosition.Top);

			string playerName = null;
			if (InstanceBase<SocialManager>.IsCompleteItilialize)
			{
				// Used only when a platform is found under this key and is authenticated; an empty
				// user name falls through to game services.
				VkSocialPlatform vkPlatform = InstanceBase<SocialManager>.Instance.GetPlatform("VkSocialPlatform") as VkSocialPlatform;
				if (vkPlatform != null && vkPlatform.IsAuthenticated)
				{
					playerName = vkPlatform.localUser.userName;
					if (!string.IsNullOrEmpty(playerName))
					{
						// Run through Execute, unlike the game-services branch, which calls the
						// instance directly.
						InstanceBase<LobbyManager>.Execute(delegate()
						{
							InstanceBase<LobbyManager>.Instance.ChangeName(playerName);
						});
					}
				}
			}
			// Game services are tried only when the social platform gave no name.
			if (string.IsNullOrEmpty(playerName) && NPBinding.GameServices.LocalUser != null)
			{
				playerName = NPBinding.GameServices.LocalUser.Name;
				if (!string.IsNullOrEmpty(playerName))
				{
					InstanceBase<LobbyManager>.Instance.ChangeName(playerName);
				}
			}
			InstanceBase<LobbyManager>.Instance.ShowChangeNameActivity(false, OnChangeNameActivityOpened, OnChangeNameActivityClosed, playerName);
			// Both must hold: the open callback has run and the current view is the dialog.
			while (this._changeNameMask == null || !NavigationController.Instance.CurrentView.MapName.Equals("ChangeNameDialog"))
			{
				yield return null;
			}
			yield return null;
			ActivateMask(NavigationController.Instance.CurrentView.gameObject);
			yield return UpdatePage(ResourcesService.Translate("TUTOR_CHANGE_NAME_TEXT"), TutorialView.ContentPosition.Top, _changeNameMask, TutorialView.ArrowDirection.FromBottomToTop);
			yield break;
		}

		protected virtual IEnumerator UpdatePage(string text, TutorialView.ContentPosition contentPosition, GameObject maskedGameObject, TutorialView.ArrowDirection arrowDirection)
		{
			yield return _waitEndFrame;

			PageView.ChangeMainText(text);
			PageView.ChangeContentPosition(contentPosition);
			PageView.ChangeArrowVisibility(false);
			// This later Bottom call replaces the position passed in before anything is shown.
			PageView.ChangeContentPosition(TutorialView.ContentPosition.Bottom);

			while (maskedGameObject == null || maskedGameObject.Equals(null))
			{
				yield return null;
			}

			ActivateMask(maskedGameObject);

			PageView.ChangeArrowPosition(maskedGameObject, arrowDirection);
			PageView.ChangeArrowVisibility(true);

			yield return PageView.StartAppearAnimation();

			// Re-enables the mask before each wait, so a click that does not close the dialog with
			// a name leaves the player being asked again. The loop ends only when the close
			// handler sets the flag, or when Callback stops the coroutine.
			while (!_isNameChanged)
			{
				ActivateMask(maskedGameObject);
				yield return new WaitClick(maskedGameObject, true);
			}
		}

		private void OnChangeNameActivityOpened()
		{
			this._changeNameMask = ScreenManagerHelper.GetChangeNameButton();
		}

		private void OnChangeNameActivityClosed(Dictionary<string, object> data)
		{
			// A close without a "NewName" entry leaves the page waiting.
			if (data.ContainsKey("NewName"))
			{
				this._isNameChanged = true;
				InstanceBase<LobbyManager>.Instance.ChangeName(data["NewName"].ToString());
				Dispatcher.TryStartCoroutine(this.Callback());
			}
		}

		private IEnumerator Callback()
		{
			// Stops the Action coroutine, which is still looping on clicks, before the view
			// disappears.
			Dispatcher.TryStopCoroutine(this.ActionCoroutine);
			yield return PageView.StartDisappearAnimation();
			yield return _callback.Invoke(this);
			yield break;
		}

		public override bool Condition()
		{
			var result = false;
			var views = NavigationController.Instance.GetViews();
			foreach (var view in views)
			{
				if (view is LobbyUI.Authentication.AuthenticationActivity)
				{
					result = true;
					break;
				}
			}
			// Runs on the lobby's table list once the greeting, demo and authentication pages have
			// passed. No authentication activity may remain among the navigation views.
			return InstanceBase<SceneSwitcher>.Instance.CurrentScene == SceneSwitcher.Scene.Lobby
			       && InstanceBase<TutorialController>.Instance.IsGreetingPassed
			       && InstanceBase<TutorialController>.Instance.IsDemoGamePassed
			       && InstanceBase<TutorialController>.Instance.IsAuthPassed
			       && !result
			       && NavigationController.Instance.CurrentView != null
			       && NavigationController.Instance.CurrentView is UI.Views.Lobby.Body.SelectTableActivity;
		}
	}
}
