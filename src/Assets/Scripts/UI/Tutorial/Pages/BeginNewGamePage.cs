/*
 * Lobby step that highlights the begin-game button and asks the player to press it. It switches
 * the button's mask on before the prompt and off after it.
 */
using Assets.Scripts.Services.Resources;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class BeginNewGamePage : BasePage
	{
		private GameObject _beginGameButton;

		public BeginNewGamePage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override bool Condition()
		{
			if (InstanceBase<SceneSwitcher>.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
			{
				return false;
			}
			if (this._beginGameButton == null)
			{
				this._beginGameButton = ScreenManagerHelper.GetBeginGameButton();
			}
			// A destroyed cached button is looked up again; only an active button lets the page
			// run.
			return this._beginGameButton != null && this._beginGameButton.activeInHierarchy;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			base.ActivateMask(this._beginGameButton);
			yield return UpdatePage(ResourcesService.Translate("TUTOR_BEGIN_NEW_GAME_TEXT"), TutorialView.ContentPosition.Top, this._beginGameButton, TutorialView.ArrowDirection.FromTopToBottom, callback);
			// Runs only after UpdatePage has awaited both the click and the callback, so the mask
			// stays on through both.
			base.DeactivateMask(this._beginGameButton);
			yield break;
		}
	}
}
