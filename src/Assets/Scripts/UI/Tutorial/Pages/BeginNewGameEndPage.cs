/*
 * Lobby step that marks the next game as a demonstration and points at the create-game button; the
 * table-scene pages need that flag before they can run.
 */
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class BeginNewGameEndPage : BasePage
	{
		private GameObject _beginGameButton;

		public BeginNewGameEndPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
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
				this._beginGameButton = ScreenManagerHelper.GetCreateGameButton();
			}
			// Waits for the lobby manager to be initialized and for the button to be active in the
			// hierarchy.
			return InstanceBase<LobbyManager>.IsInitialized && this._beginGameButton != null && this._beginGameButton.activeInHierarchy;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			// Set before the prompt, so the flag is already true when the button is clicked.
			ScenesSharedData.IsDemonstrationGame = true;
			yield return UpdatePage(ResourcesService.Translate("TUTOR_CHOOSE_NOW_BEGIN_GAME"), TutorialView.ContentPosition.Middle, this._beginGameButton, TutorialView.ArrowDirection.FromTopToBottom, callback);
			yield break;
		}
	}
}
