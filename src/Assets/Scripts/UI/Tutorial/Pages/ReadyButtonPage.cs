/*
 * During a demonstration game at the table, points a top-to-bottom arrow at the ready button
 * through the shared UpdatePage helper, with the panel in the MiddleTop slot.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class ReadyButtonPage : BasePage
    {
        private GameObject _readyButton;

        public ReadyButtonPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave)
            : base(pageViewType, tutorialType, needToSave)
        {
        }

        public override bool Condition()
        {
            // Both the current scene and the controller's PagesTransformScene must be Table, and
            // the game must be a demonstration one.
            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Table ||
                !ScenesSharedData.IsDemonstrationGame)
            {
                return false;
            }

            if (TutorialController.Instance.PagesTransformScene != SceneSwitcher.Scene.Table)
            {
                return false;
            }

            if (_readyButton == null)
            {
                // Cached after the first successful lookup; a destroyed button reads as null and
                // is fetched again.
                _readyButton = ScreenManagerHelper.GetReadyButton();
            }

            return _readyButton != null && _readyButton.activeInHierarchy;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            yield return UpdatePage(ResourcesService.Translate("TUTOR_READY_BUTTON_TEXT"),
                TutorialView.ContentPosition.MiddleTop,
                _readyButton, TutorialView.ArrowDirection.FromTopToBottom, callback);

        }
    }
}
