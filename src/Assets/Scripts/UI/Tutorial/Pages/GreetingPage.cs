/*
 * A lobby welcome page gated by LobbyManager.NeedToShowGreetingTutorial. Showing it clears that
 * flag and marks the greeting as passed on TutorialController, then plays the same appear,
 * mask-click, disappear and callback sequence as the other info-style pages.
 */
using System.Collections;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class GreetingPage : BasePage
    {
        public GreetingPage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType,
            needToSave)
        {
        }

        public override bool Condition()
        {
            return SceneSwitcher.Instance.CurrentScene == SceneSwitcher.Scene.Lobby && LobbyManager.NeedToShowGreetingTutorial;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            // Both flags are set before any yield, so Condition is already false on the next check
            // and ShopPage's IsGreetingPassed requirement is met before the animation starts.
            LobbyManager.NeedToShowGreetingTutorial = false;
            TutorialController.Instance.IsGreetingPassed = true;
            PageView.ChangeHeaderText(
                ResourcesService.Translate("TUTOR_WELCOME_HEADER"));
            PageView.ChangeMainText(
                ResourcesService.Translate("TUTOR_WELCOME_TEXT"));
            PageView.ChangeButtonText(ResourcesService.Translate("TUTOR_WELCOME_BUTTON"));
            yield return PageView.StartAppearAnimation();
            yield return new WaitClickTutorialMask(PageView.MaskPath);
            yield return PageView.StartDisappearAnimation();
            yield return callback.Invoke(this);
        }
    }
}
