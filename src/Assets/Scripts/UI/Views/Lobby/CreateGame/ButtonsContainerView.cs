/*
 * Holds the selected string for a group of parameter buttons. A click stores the value, tells
 * every button to update its highlight against it, and raises ParameterUpdated so the owning view
 * can react.
 */
using System;
using Zentenex.Architecture.MVVM;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.CreateGame
{
	internal class ButtonsContainerView : View<ModelView>
	{
		public string SelectedParameter { get; set; }

		public event Action<string> ParameterUpdated;

		[SerializeField]
		protected RoomParameterButtonView[] _buttons;
		[SerializeField]
		protected string _parameterByDefault;

		public virtual void OnButtonClick(string buttonParameter)
		{
			SelectedParameter = buttonParameter;

			foreach (var button in _buttons)
				button.ChangeHighlight(buttonParameter);

			ChangeValue();
		}

		public void ChangeValue()
		{
			// The local copy keeps the null check and the call on the same delegate.
			Action<string> handler = ParameterUpdated;
			if (handler != null) handler(SelectedParameter);
		}

		public virtual void OnEnable()
		{
			// Falls back to the inspector default only while nothing is selected.
			if (string.IsNullOrEmpty(SelectedParameter))
				OnButtonClick(_parameterByDefault);
		}

		internal void ReDraw()
		{
			// Re-runs the click path with the current value, which also re-raises
			// ParameterUpdated.
			OnButtonClick(SelectedParameter);
		}
	}
}
