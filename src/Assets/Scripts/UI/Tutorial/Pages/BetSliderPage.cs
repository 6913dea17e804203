/*
 * Lobby step that explains the bet slider over the leagues container without an arrow. It masks
 * the container, shows the text at the bottom, and waits for a click on the tutorial mask rather
 * than on the container itself.
 */
using Assets.Scripts.Services.Resources;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class BetSliderPage : BasePage
	{
		private const string PageTextLocKey = "TUTOR_BET_SLIDER_TEXT";

		private GameObject _leaguesContainer;

		public BetSliderPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override bool Condition()
		{
			if (InstanceBase<SceneSwitcher>.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
			{
				return false;
			}
			if (this._leaguesContainer == null)
			{
				this._leaguesContainer = ScreenManagerHelper.GetLeaguesContainer();
			}
			return this._leaguesContainer != null && this._leaguesContainer.activeInHierarchy;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			base.ActivateMask(this._leaguesContainer);
			yield return _waitEndFrame;
			PageView.ChangeMainText(ResourcesService.Translate(PageTextLocKey));
			PageView.ChangeContentPosition(TutorialView.ContentPosition.Bottom);
			PageView.ChangeArrowVisibility(false);
			yield return PageView.StartAppearAnimation();
			// Waits on the view's own mask path, so any click on the tutorial mask advances the
			// page.
			yield return new WaitClickTutorialMask(PageView.MaskPath);
			yield return PageView.StartDisappearAnimation();
			yield return callback.Invoke(this);
			// Turned off only after the callback coroutine has finished.
			base.DeactivateMask(this._leaguesContainer);
		}
	}
}
