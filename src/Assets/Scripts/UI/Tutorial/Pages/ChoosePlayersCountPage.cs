/*
 * Lobby step that points at the two-player filter button with an arrow from the right, once the
 * dispatcher and lobby manager are ready.
 */
using Assets.Scripts.Services.Resources;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class ChoosePlayersCountPage : BasePage
	{
		private GameObject _twoPlayersFilterButton;

		public ChoosePlayersCountPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override bool Condition()
		{
			// The readiness checks come first, so the button is not searched for before the lobby
			// is set up.
			if (!Dispatcher.IsInit || !InstanceBase<LobbyManager>.IsInitialized || InstanceBase<SceneSwitcher>.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
			{
				return false;
			}
			if (this._twoPlayersFilterButton == null)
			{
				this._twoPlayersFilterButton = ScreenManagerHelper.GetTwoPlayersFilterButton();
			}
			// A destroyed cached button is looked up again; the page runs only while the button is
			// active.
			return !(this._twoPlayersFilterButton == null) && this._twoPlayersFilterButton.activeInHierarchy;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			yield return UpdatePage(ResourcesService.Translate("TUTOR_CHOOSE_PLAYERS_COUNT_TEXT"), TutorialView.ContentPosition.Middle, this._twoPlayersFilterButton, TutorialView.ArrowDirection.FromRightToLeft, callback);
			yield break;
		}
	}
}
