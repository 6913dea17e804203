/*
 * In the lobby, highlights the rating container with the mask and shows bottom-positioned text
 * with no arrow until the tutorial mask is clicked. The container is looked up in Condition and
 * cached. Action masks it, waits a frame, then runs the appear, mask-click and disappear steps.
 */
using System.Collections;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class RatingPage : BasePage
    {
        private const string PageTextLocKey = "TUTOR_RATING_TEXT";
        private GameObject _ratingBlock;

        public RatingPage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType,
            needToSave)
        {
        }

        public override bool Condition()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
            {
                return false;
            }

            if (_ratingBlock == null)
            {
                _ratingBlock = ScreenManagerHelper.GetRatingContainer();
            }

            return _ratingBlock != null && _ratingBlock.activeInHierarchy;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            // The mask goes on before the one-frame wait, unlike the pages that set it after the
            // wait.
            ActivateMask(_ratingBlock);
            
            yield return _waitEndFrame;
           
            PageView.ChangeMainText(ResourcesService.Translate(PageTextLocKey));
            PageView.ChangeContentPosition(TutorialView.ContentPosition.Bottom);
            PageView.ChangeArrowVisibility(false);
            yield return PageView.StartAppearAnimation();
            yield return new WaitClickTutorialMask(PageView.MaskPath);
            yield return PageView.StartDisappearAnimation();
            yield return callback.Invoke(this);
            // This runs only after the callback's coroutine has finished, so the container stays
            // masked through the callback.
            DeactivateMask(_ratingBlock);
        }
    }
}
