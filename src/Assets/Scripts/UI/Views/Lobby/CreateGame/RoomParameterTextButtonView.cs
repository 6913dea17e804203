/*
 * Parameter button labelled with its own value. The inspector text becomes both the caption and
 * the parameter, and highlighting adds a caption colour change to the base border tint.
 */
using System.Collections;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.CreateGame
{
	internal class RoomParameterTextButtonView : RoomParameterButtonView
	{
		[SerializeField]
		private string _text;

		[BindProperty(typeof(Text), "Text", "text")]
		public string Text
		{
			get { return GetPropertyValue(() => Text); }
			set { OnPropertyChanged(() => Text, value); }
		}

		[BindProperty(typeof(Text), "Text", "color", "", true)]
		public Color TextColor
		{
			get { return GetPropertyValue(() => TextColor); }
			set { OnPropertyChanged(() => TextColor, value); }
		}

		public override void Awake()
		{
			base.Awake();

			// Caption and parameter are the same string, e.g. "36" shows "36" and selects "36".
			Text = _text;
			_buttonParameter = _text;
		}

		public override void ChangeHighlight(string parameter)
		{
			base.ChangeHighlight(parameter);
			StartCoroutine(ApplyTextColor(parameter));
		}

		public IEnumerator ApplyTextColor(string parameter)
		{
			yield return new WaitUntil(() => _isColorsLoad);
			// Enabled colour for the selected parameter, disabled colour for the rest.
			TextColor = parameter == _buttonParameter ? _enableColor : _disableColor;
		}
	}
}
