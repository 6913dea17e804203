/*
 * Demo-game end step, shown on the table while the game result is being displayed. After the
 * player confirms a warning, it exits the game and asks the overlay waiting view to load the
 * lobby. It then waits for the table list before yielding to the callback.
 */
using Assets.GameMode;
using Assets.Scripts.GameTableUI.Systems;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Body;
using GameTableUI.Activities.GameActivity;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using UINavigator.Core;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class ExitGamePage : BasePage
	{
		private GameObject _chooseTableButton;

		public ExitGamePage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override bool Condition()
		{
			if (InstanceBase<SceneSwitcher>.Instance.CurrentScene != SceneSwitcher.Scene.Table || !ScenesSharedData.IsDemonstrationGame)
			{
				return false;
			}
			GameActivity gameActivity = NavigationController.Instance.CurrentView as GameActivity;
			// Requires the game activity to be current as well as the result display to be in
			// process.
			return gameActivity != null && GameResultSystem.IsShowGameResultsInProcess;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			PageView.ChangeHeaderText(ResourcesService.Translate("MESSAGE_WARNING_HEADER"));
			PageView.ChangeMainText(ResourcesService.Translate("TUTOR_EXIT_GAME_TEXT"));
			PageView.ChangeButtonText("Ок");
			yield return PageView.StartAppearAnimation();
			yield return new WaitClickTutorialMask(PageView.MaskPath);
			yield return PageView.StartDisappearAnimation();

			// The exit is requested before the scene switch is asked for.
			GameLogicSelector.Controller.ExitFromGame(false);
			OverlayWaitingView waitingView = OverlayWaitingView.Get("ChangeLevelView");
			// Without that view the scene switch is never requested here, yet the loop below still
			// waits for the table list.
			if (waitingView != null)
			{
				waitingView.Show(ResourcesService.Translate("MESSAGE_OPEN_LOBBY_TEXT"), delegate
				{
					InstanceBase<SceneSwitcher>.Instance.Switch(SceneSwitcher.Scene.Lobby);
				});
			}
			// The callback runs only once the lobby's table list is current.
			while (!(NavigationController.Instance.CurrentView is SelectTableActivity))
			{
				yield return null;
			}
			yield return callback.Invoke(this);
			yield break;
		}
	}
}
