/*
 * A closing tutorial page that, whenever the lobby scene is active, shows a translated header,
 * body and button, plays the appear animation, waits for a click on the tutorial mask, hides
 * itself and then hands control to the controller's callback.
 */
using System.Collections;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class GoodbyePage : BasePage
    {
        public GoodbyePage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType,
            needToSave)
        {
        }

        public override bool Condition()
        {
            return SceneSwitcher.Instance.CurrentScene == SceneSwitcher.Scene.Lobby;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            PageView.ChangeHeaderText(ResourcesService.Translate("TUTOR_GOODBYE_HEADER"));
            PageView.ChangeMainText(ResourcesService.Translate("TUTOR_GOODBYE_TEXT"));
            PageView.ChangeButtonText(ResourcesService.Translate("TUTOR_GOODBYE_BUTTON"));
            yield return PageView.StartAppearAnimation();
            yield return new WaitClickTutorialMask(PageView.MaskPath);
            yield return PageView.StartDisappearAnimation();
            // The callback's coroutine is yielded, so this page's coroutine ends only when the
            // callback's work has finished.
            yield return callback.Invoke(this);
        }
    }
}
