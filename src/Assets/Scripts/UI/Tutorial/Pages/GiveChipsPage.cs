/*
 * Lobby step that hands out starter chips once the shop is active. After a click on the tutorial
 * mask it grants the chips, hides the current view, marks the tutorial chain finished and reports
 * completion through the multiplayer controller. It then plays the disappear animation and yields
 * to the callback.
 */
using Assets.Multiplayer;
using Assets.Scripts.Services.Resources;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using UINavigator.Core;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class GiveChipsPage : BasePage
	{
		private GameObject _shop;

		public GiveChipsPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override bool Condition()
		{
			if (InstanceBase<SceneSwitcher>.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
			{
				return false;
			}
			if (this._shop == null)
			{
				this._shop = ScreenManagerHelper.GetShop();
			}
			// The shop must exist and be active in the hierarchy, and the lobby manager must be
			// initialized.
			return !(this._shop == null) && InstanceBase<LobbyManager>.IsInitialized && this._shop.activeInHierarchy;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			PageView.ChangeHeaderText(ResourcesService.Translate("TUTOR_GIVE_CHIPS_HEADER"));
			PageView.ChangeMainText(ResourcesService.Translate("TUTOR_GIVE_CHIPS_TEXT"));
			PageView.ChangeButtonText(ResourcesService.Translate("TUTOR_GIVE_CHIPS_BUTTON"));
			yield return PageView.StartAppearAnimation();
			yield return new WaitClickTutorialMask(PageView.MaskPath);
			InstanceBase<LobbyManager>.Instance.GiveTutorialChips();
			// Hides whichever view is current at that moment, by its map name.
			NavigationController.Instance.Hide(NavigationController.Instance.CurrentView.MapName, null);
			InstanceBase<TutorialController>.Instance.IsChainFinished = true;
			// Run through Execute rather than called on the instance directly.
			InstanceBase<MultiplayerController>.Execute(delegate()
			{
				InstanceBase<MultiplayerController>.Instance.CompleteTutorial();
			});
			yield return PageView.StartDisappearAnimation();
			yield return callback.Invoke(this);
		}
	}
}
