/*
 * Shows or hides a UI view through its CanvasGroup and GraphicRaycaster while the GameObject stays
 * active. It tracks a three-value state, so a repeated Show or Hide does nothing, and subclasses
 * get the OnShow or OnHide hook only on a real change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity
{
	[RequireComponent(typeof(CanvasGroup), typeof(GraphicRaycaster))]
	public class HideableView : MonoBehaviour
	{
		[SerializeField] protected CanvasGroup _canvasGroup;
		[SerializeField] protected GraphicRaycaster _graphicRaycaster;

		/// <summary>
		/// Starts as NotInitialized, so the first call runs whether it is Show or Hide.
		/// </summary>
		private State _state = State.NotInitialized;
		
		public bool IsShown => _state == State.Shown;
		public State CurrentState => _state;

		public enum State
		{
			Shown,
			Hidden,
			NotInitialized
		}
		
		public void Show()
		{
			if (_state == State.Shown)
				return;
			
			_canvasGroup.alpha = 1;
			_canvasGroup.blocksRaycasts = true;
			_graphicRaycaster.enabled = true;

			_state = State.Shown;
			
			OnShow();
		}

		public void Hide()
		{
			if (_state == State.Hidden)
				return;
			
			_canvasGroup.alpha = 0;
			_canvasGroup.blocksRaycasts = false;
			_graphicRaycaster.enabled = false;
			
			_state = State.Hidden;
			
			OnHide();
		}

		protected virtual void OnShow()
		{
			
		}
		
		protected virtual void OnHide()
		{
			
		}
	}
}
