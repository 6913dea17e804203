/*
 * Base for tutorial pages. Subclasses answer Condition to say whether the page may run now, and
 * implement Action as a coroutine that ends by yielding to the callback it is given. Shared
 * helpers fill the page's TutorialView, wait for a live target object, and switch on that target's
 * "Mask" child. They also place the arrow, play the appear animation and wait on a click on the
 * target. The view itself is fetched from the controller by PageViewType on first use and cached.
 */
using Assets.Scripts.PlayerData;
using Zentenex;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
	internal abstract class BasePage
	{
		private TutorialView _pageView;

		/// <summary>
		/// One instance is reused by every end-of-frame wait in the pages.
		/// </summary>
		protected YieldInstruction _waitEndFrame = new WaitForEndOfFrame();

		protected BasePage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave)
		{
			PageViewType = pageViewType;
			TutorialType = tutorialType;
			NeedToSave = needToSave;
		}

		public TutorialController.PageViewType PageViewType { get; private set; }

		public TutorialController.TutorialPageType TutorialType { get; private set; }

		public Coroutine ActionCoroutine { get; set; }

		public TutorialView PageView
		{
			get
			{
				// Fetched on first access and then kept; if the controller returns null, the
				// lookup is retried on the next access.
				return _pageView ?? (_pageView = InstanceBase<TutorialController>.Instance.GetPageView(PageViewType));
			}
		}

		public bool NeedToSave { get; private set; }

		/// <summary>
		/// Set after the target is clicked; subclasses read it to stop side coroutines.
		/// </summary>
		protected bool ClickComplete { get; private set; }

		protected void ActivateMask(GameObject gameObject)
		{
			// Finds a child named "Mask" at any depth, as created by MaskHandler; objects without
			// one are left unchanged.
			GameObject gameObject2 = gameObject.FindChildDeep("Mask");
			if (gameObject2 != null)
			{
				gameObject2.SetActive(true);
			}
		}

		protected void DeactivateMask(GameObject gameObject)
		{
			GameObject gameObject2 = gameObject.FindChildDeep("Mask");
			if (gameObject2 != null)
			{
				gameObject2.SetActive(false);
			}
		}

		protected virtual IEnumerator UpdatePage(string text, TutorialView.ContentPosition contentPosition, GameObject maskedGameObject, TutorialView.ArrowDirection arrowDirection, Func<BasePage, IEnumerator> callback)
		{
			// Reset here so a side coroutine sees false until this click happens; the other
			// overload does not reset it.
			ClickComplete = false;
			yield return _waitEndFrame;
			PageView.ChangeMainText(text);
			PageView.ChangeContentPosition(contentPosition);
			PageView.ChangeArrowVisibility(false);
			PageView.SetMaskPreclickAction(new Func<IEnumerator>(PageView.StartDisappearAnimation));
			// Equals(null) also catches a destroyed Unity object, so the loop waits until a live
			// target exists.
			while (maskedGameObject == null || maskedGameObject.Equals(null))
			{
				yield return null;
			}
			ActivateMask(maskedGameObject);
			PageView.ChangeArrowPosition(maskedGameObject, arrowDirection);
			PageView.ChangeArrowVisibility(true);
			yield return PageView.StartAppearAnimation();
			yield return new WaitClick(maskedGameObject, true);
			ClickComplete = true;
			// The callback runs only after the click on the target.
			yield return callback(this);
			yield break;
		}

		protected IEnumerator UpdatePage(string text, TutorialView.ContentPosition contentPosition, GameObject maskedGameObject, Func<BasePage, IEnumerator> callback, bool changeArrowVisibility = false)
		{
			yield return _waitEndFrame;
			PageView.ChangeMainText(text);
			PageView.ChangeContentPosition(contentPosition);
			// Unlike the other overload, this one never positions the arrow; the caller can only
			// set its visibility.
			PageView.ChangeArrowVisibility(changeArrowVisibility);
			PageView.SetMaskPreclickAction(new Func<IEnumerator>(PageView.StartDisappearAnimation));
			while (maskedGameObject == null || maskedGameObject.Equals(null))
			{
				yield return null;
			}
			ActivateMask(maskedGameObject);
			yield return PageView.StartAppearAnimation();
			yield return new WaitClick(maskedGameObject, true);
			ClickComplete = true;
			yield return callback(this);
			yield break;
		}

		protected IEnumerator MoveArrow(Func<bool> condition, GameObject target, TutorialView.ArrowDirection arrowDirection)
		{
			PageView.ChangeArrowPosition(target, arrowDirection);
			yield return null;
			// With a null condition the loop is skipped and the arrow is placed twice across two
			// frames. Otherwise it is re-placed every frame until the condition holds, following a
			// moving target.
			while (condition != null && !condition())
			{
				yield return null;
				PageView.ChangeArrowPosition(target, arrowDirection);
			}
			yield return null;
			PageView.ChangeArrowPosition(target, arrowDirection);
			yield break;
		}

		protected void SetArrow(GameObject maskedGameObject, TutorialView.ArrowDirection arrowDirection)
		{
			PageView.ChangeArrowPosition(maskedGameObject, arrowDirection);
			PageView.ChangeArrowVisibility(true);
		}

		public abstract bool Condition();

		public abstract IEnumerator Action(Func<BasePage, IEnumerator> callback);
	}
}
