/*
 * Opens the authentication screen as a tutorial step, then explains it with a header, body text
 * and button label. Action shows the activity through the navigation controller and polls each
 * frame until it reports Shown. Only then does it set IsAuthPassed, which the change-name page
 * requires before it can run.
 */
using Assets.Scripts.GameTableUI.Views.Tutorial;
using Assets.Scripts.LobbyUI.Authentication;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Tutorial;
using Assets.Scripts.UI.Tutorial.Pages;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.UIPool;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;

namespace Assets.Scripts.GameTableUI.Views.Tutorial.Pages
{
	internal class AuthenticationPage : BasePage
	{
		public AuthenticationPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			AuthenticationActivity viewByType = UINavigatorData.GetViewByType<AuthenticationActivity>();
			NavigationController.Instance.Show(viewByType, null, false);
			// The flag and texts are set only after the activity reaches Shown; if it never does,
			// the page keeps waiting.
			while (viewByType.ViewState != UIView.State.Shown)
			{
				yield return null;
			}
			InstanceBase<TutorialController>.Instance.IsAuthPassed = true;
			yield return _waitEndFrame;
			PageView.ChangeHeaderText(ResourcesService.Translate("TUTOR_AUTH_HEADER"));
			PageView.ChangeMainText(ResourcesService.Translate("TUTOR_AUTH_TEXT"));
			PageView.ChangeButtonText(ResourcesService.Translate("TUTOR_AUTH_BUTTON"));
			// A click on the tutorial mask first plays the disappear animation; this page starts
			// no appear animation itself.
			PageView.SetMaskPreclickAction(new Func<IEnumerator>(PageView.StartDisappearAnimation));
			yield return callback(this);
			yield break;
		}

		public override bool Condition()
		{
			// Runs only when the lobby's table list is the current view and the greeting and demo
			// game pages have passed. The controller's page scene must also be the lobby.
			return InstanceBase<SceneSwitcher>.Instance.CurrentScene == SceneSwitcher.Scene.Lobby && NavigationController.Instance.CurrentView != null && NavigationController.Instance.CurrentView is SelectTableActivity && InstanceBase<TutorialController>.Instance.IsGreetingPassed && InstanceBase<TutorialController>.Instance.IsDemoGamePassed && InstanceBase<TutorialController>.Instance.PagesTransformScene == SceneSwitcher.Scene.Lobby;
		}
	}
}
