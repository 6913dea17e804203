/*
 * Demo-game step shown when the player may pass after all table cards are beaten. The action
 * button must be visible with a "Pass" action, cards must be still, the opponent must hold more
 * than one card, and no card move may be offered. Action points an arrow at the button through the
 * base UpdatePage, while a side coroutine keeps the arrow aligned for a short time.
 */
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Table;
using Extensions.Tasks;
using gameLogic.durak;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using GameTableUI.Systems;
using model;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal class BeatedPage : BasePage
	{
		private GameObject _actionButton;

		public BeatedPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType, needToSave)
		{
		}

		public override bool Condition()
		{
			if (InstanceBase<SceneSwitcher>.Instance.CurrentScene != SceneSwitcher.Scene.Table || !ScenesSharedData.IsDemonstrationGame)
			{
				return false;
			}
			if (this._actionButton == null)
			{
				// Cached; Unity's null check makes this fetch again once the button object is
				// destroyed.
				this._actionButton = ScreenManagerHelper.GetActionButton();
			}
			bool flag = false;
			if (this._actionButton != null)
			{
				CanvasGroup component = this._actionButton.GetComponent<CanvasGroup>();
				// An alpha of zero counts as hidden, so the page is not shown.
				if (component.alpha > 0f)
				{
					PlayerActionButton componentInChildren = this._actionButton.GetComponentInChildren<PlayerActionButton>();
					if (componentInChildren != null && componentInChildren.ActionType == "Pass" && ServerTableInput.IsAllCardsBeatedOnTable() && CardsSystem.IsCardDontMove && this.CountCardsInOpponentHand() > 1 && !this.DoesMoveElementActionExist())
					{
						flag = true;
					}
				}
			}
			return flag;
		}

		public override IEnumerator Action(Func<BasePage, IEnumerator> callback)
		{
			new TaskCoroutine(new Func<IEnumerator>(Move)).Start();
			yield return UpdatePage(ResourcesService.Translate("TUTOR_BEATED_TEXT"), TutorialView.ContentPosition.MiddleTop, this._actionButton, TutorialView.ArrowDirection.FromTopToBottom, callback);
			yield break;
		}

		private IEnumerator Move()
		{
			yield return null;
			// Tracks the button for 0.3 seconds of game time; e.g. started at 10.0, it stops once
			// Time.time reaches 10.3.
			float time = Time.time + 0.3f;
			while (Time.time < time)
			{
				yield return null;
				// Stops early when the button is gone or the base page has recorded the click.
				if (this._actionButton == null || this._actionButton.Equals(null) || base.ClickComplete)
				{
					break;
				}
				base.PageView.ChangeArrowPosition(this._actionButton, TutorialView.ArrowDirection.FromTopToBottom);
			}
			yield break;
		}

		private int CountCardsInOpponentHand()
		{
			// Counts places whose text is the fixed opponent name followed by the player-hand zone
			// name, i.e. that opponent's cards. For example, three matching entries give 3, which
			// passes the greater-than-one check.
			string str = string.Format("{0}{1}", "Даша", DurakZoneName.PlayerHand);
			int num = 0;
			foreach (string text in GameTableSystem.Instance.CardsToPlaces)
			{
				if (text == str)
				{
					num++;
				}
			}
			return num;
		}

		private bool DoesMoveElementActionExist()
		{
			// Any "MoveCard" user action blocks the page.
			foreach (ActionDescription action in TableUISystem.Instance.UserActions)
			{
				if (action.ActionType == "MoveCard")
				{
					return true;
				}
			}
			return false;
		}
	}
}
