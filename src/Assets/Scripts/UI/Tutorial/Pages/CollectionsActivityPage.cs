/*
 * Info page for the collections screen, shown in the lobby while that screen is current, for
 * players with fewer than 100 games. It also requires the saved value for this page type to be
 * zero. It fills the header, text and button, shows the view in the middle with no arrow, and ends
 * on a click on the tutorial mask.
 */
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using System;
using System.Collections;
using UINavigator.Core;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class CollectionsActivityPage : BasePage
	{
		private const string PageTextLocKey = "TUTOR_COLLECTIONS_ACTIVITY_TEXT";

		private const string PageHeaderLocKey = "TUTOR_COLLECTIONS_ACTIVITY_HEADER";

		private const string PageButtonLocKey = "TUTOR_COLLECTIONS_ACTIVITY_BUTTON";

		public CollectionsActivityPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override bool Condition()
		{
			// E.g. 99 played games lets the page run; at 100 or more it is never shown.
			if (PlayerDataStorage.LastStatistics.Games >= 100)
			{
				return false;
			}
			if (InstanceBase<SceneSwitcher>.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
			{
				return false;
			}
			if (!(NavigationController.Instance.CurrentView is CollectionsActivity))
			{
				return false;
			}
			// The key is the page type's enum name; a missing key reads as 0, so the page shows
			// until a non-zero value is stored there.
			bool result = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt(TutorialController.TutorialPageType.CollectionsActivityPage.ToString(), 0) == 0L;
			return result;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			yield return _waitEndFrame;
			PageView.ChangeMainText(ResourcesService.Translate(PageTextLocKey));
			PageView.ChangeHeaderText(ResourcesService.Translate(PageHeaderLocKey));
			PageView.ChangeButtonText(ResourcesService.Translate(PageButtonLocKey));
			PageView.ChangeContentPosition(TutorialView.ContentPosition.Middle);
			PageView.ChangeArrowVisibility(false);
			yield return PageView.StartAppearAnimation();
			yield return new WaitClickTutorialMask(PageView.MaskPath);
			yield return PageView.StartDisappearAnimation();
			yield return callback.Invoke(this);
		}
	}
}
