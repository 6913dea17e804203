/*
 * Mirrors the rating activity page for the social activity screen: the first time a player with
 * fewer than 100 games opens it in the lobby, a centred page with header, body and button text is
 * shown until the tutorial mask is clicked. The shown state is read from the client saver under
 * the page type's name, and any nonzero value keeps the page from qualifying.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class SocialActivityPage : BasePage
    {
        private const string PageTextLocKey = "TUTOR_SOCIAL_ACTIVITY_TEXT";
        private const string PageHeaderLocKey = "TUTOR_SOCIAL_ACTIVITY_HEADER";
        private const string PageButtonLocKey = "TUTOR_SOCIAL_ACTIVITY_BUTTON";

        public SocialActivityPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave)
            : base(pageViewType, tutorialType, needToSave)
        {
        }
        // по тз условия открытия страницы дополнительно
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

            // The check uses the navigator's current view; any other screen, or a null view, fails
            // the is test.
            if (!(UINavigator.Core.NavigationController.Instance.CurrentView is SocialActivity))
            {
                return false;
            }
            
            bool needToShowSocialGamePage =
                ClientOnlySaver.Instance.SmartHashtable.GetInt(TutorialController.TutorialPageType.SocialActivityPage.ToString(), 0L) == 0L;
            return needToShowSocialGamePage;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            // The frame wait runs before the text changes, as in RatingActivityPage.
            yield return _waitEndFrame;
            PageView.ChangeMainText(ResourcesService.Translate(PageTextLocKey));
            PageView.ChangeHeaderText(ResourcesService.Translate(PageHeaderLocKey));
            PageView.ChangeButtonText(ResourcesService.Translate(PageButtonLocKey));
            PageView.ChangeContentPosition(TutorialView.ContentPosition.Middle);
            // No target object exists for this page, so the arrow is hidden.
            PageView.ChangeArrowVisibility(false);
            yield return PageView.StartAppearAnimation();
            yield return new WaitClickTutorialMask(PageView.MaskPath);
            yield return PageView.StartDisappearAnimation();
            yield return callback.Invoke(this);
        }
    }
}
