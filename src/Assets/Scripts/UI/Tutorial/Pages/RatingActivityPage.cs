/*
 * Shows a centred info page with header, body and button text the first time a player with fewer
 * than 100 games opens the ladder screen in the lobby. Condition passes only when nothing nonzero
 * is stored under the page type's name. Action waits a frame, fills the texts, hides the arrow and
 * runs the appear, mask-click and disappear steps before the callback.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Ladder;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class RatingActivityPage : BasePage
    {
        private const string PageTextLocKey = "TUTOR_RATING_ACTIVITY_TEXT";
        private const string PageHeaderLocKey = "TUTOR_RATING_ACTIVITY_HEADER";
        private const string PageButtonLocKey = "TUTOR_RATING_ACTIVITY_BUTTON";

        public RatingActivityPage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType,
            needToSave)
        {
        }

        public override bool Condition()
        {
            // условие по количеству игр
            if (PlayerDataStorage.LastStatistics.Games >= 100)
            {
                return false;
            }

            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
            {
                return false;
            }

            if (!(UINavigator.Core.NavigationController.Instance.CurrentView is LadderActivity))
            {
                return false;
            }

            // An absent key reads as the 0 fallback, so a player with no saved entry sees the
            // page.
            bool needToShowRatingPage =
                ClientOnlySaver.Instance.SmartHashtable.GetInt(TutorialController.TutorialPageType.RatingActivityPage.ToString(), 0L) == 0L;
            return needToShowRatingPage;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            yield return _waitEndFrame;
            PageView.ChangeMainText(ResourcesService.Translate(PageTextLocKey));
            PageView.ChangeHeaderText(ResourcesService.Translate(PageHeaderLocKey));
            PageView.ChangeButtonText(ResourcesService.Translate(PageButtonLocKey));
            PageView.ChangeContentPosition(TutorialView.ContentPosition.Middle);
            // The arrow is hidden because this page points at no target object.
            PageView.ChangeArrowVisibility(false);
            yield return PageView.StartAppearAnimation();
            yield return new WaitClickTutorialMask(PageView.MaskPath);
            yield return PageView.StartDisappearAnimation();
            yield return callback.Invoke(this);
        }
    }
}
