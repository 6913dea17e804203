/*
 * Tutorial page that explains swiping on the game table. Once a GameActivity is the current view,
 * it waits for cards to settle, shows localized text and waits for a tap on the mask. It then
 * spawns an animated swiping hint and hides it when, during round zero, the player's hand no
 * longer holds exactly six cards. Table input is off while the text page is up and comes back on
 * before the callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;
using UINavigator.Core;

using UnityEngine;

using Assets.GameMode;
using Assets.Scripts.Extensions;
using Assets.Scripts.InputSystem3D;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;

using GameTableCore.Systems;

using GameTableUI.Activities.GameActivity;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class SwipingPage : BasePage
    {
        /// <summary>
        /// Seconds waited after input is switched off before polling whether cards have stopped
        /// moving.
        /// </summary>
        private const float Delay = 0.8f;

        public SwipingPage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType,
            bool needToSave)
            : base(pageViewType, tutorialType, needToSave)
        {

        }

        public override bool Condition()
        {
            // The page may start only while a GameActivity is the current navigation view; a null
            // view gives false.
            return NavigationController.Instance.CurrentView != null && NavigationController.Instance.CurrentView is GameActivity;
        }

        public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
        {
            // Table input stays off through the text page and is turned back on only once the
            // swiping hint is shown.
            Input3DController.SetActive(false);
            yield return new WaitForSeconds(Delay);
            // Polls once per frame until the card system reports that cards have stopped moving.
            while(!CardsSystem.IsCardDontMove)
            {
                yield return null;
            }
            PageView.ChangeHeaderText(ResourcesService.Translate("TUTOR_SWIPING_HEADER"));
            PageView.ChangeMainText(ResourcesService.Translate("TUTOR_SWIPING_TEXT"));
            PageView.ChangeButtonText(ResourcesService.Translate("TUTOR_SWIPING_BUTTON"));

            yield return PageView.StartAppearAnimation();

            // In the main menu the page hides itself and hands control back at once, then ends.
            if (SceneSwitcher.Instance.CurrentScene == SceneType.MainMenu)
            {
                yield return PageView.StartDisappearAnimation();
                yield return callback(this);
                yield break;
            }

            // Outside the main menu the page waits for a click on the object found at the view's
            // MaskPath before hiding.
            yield return new WaitClickTutorialMask(PageView.MaskPath);
            yield return PageView.StartDisappearAnimation();

            // create swiping
            var swiping = ResourcesSystem.GetPrefab(new ElementCategory("TablePrefabs", "SwipingTutor"));
            // The hint is parented under the current navigation view's transform, so it lives and
            // dies with that view.
            swiping = UnityEngine.Object.Instantiate<GameObject>(
                swiping,
                NavigationController.Instance.CurrentView.transform);
            var animatorHelper = swiping.GetComponent<AnimatorMonoBehaviourExtensions>();
            animatorHelper.Play("show");

            // Input returns before the callback is awaited, so the player can swipe while the hint
            // plays; the hide watch below starts only after the callback's enumerator finishes.
            Input3DController.SetActive(true);
            yield return callback(this);

           // Hide swiping
            var playerHandZoneName = $"{PlayerDataStorage.PlayerId}{gameLogic.durak.DurakZoneName.PlayerHand}";
            // Each frame during round 0, counts the entries that name this hand. Six keeps the
            // hint, and any other count ends the wait, for example 5 once a card leaves the hand.
            // The loop also ends as soon as the round number changes.
            while (GameLogicSelector.Model.Round == 0)
            {
                var cardInPlayerHandCount = 0;
                foreach (var str in GameTableSystem.Instance.CardsToPlaces)
                {
                    if (str == playerHandZoneName)
                    {
                        ++cardInPlayerHandCount;
                    }
                }
                if(cardInPlayerHandCount != 6)
                {
                    break;
                }
                yield return null;
            }
            // Hide is triggered only if the animator helper reports it is initialised.
            if (animatorHelper.IsInit)
            {
                animatorHelper.SetTriger("Hide");
            }
        }
    }
}
