/*
 * Parameter button shown as an icon with a caption. The inspector string is both the button's
 * parameter and the key used to load its icon. Highlighting also tints the icon and caption with
 * the enabled or disabled colour, alongside the base border tint.
 */
using System;
using System.Collections;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.ResourcesUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.CreateGame
{
	internal class RoomParameterImageButtonView : RoomParameterButtonView
	{
		[SerializeField]
		private string _text;

		[BindUnityObject("Icon")]
		private ResourcesImage _iconImage;

		[BindProperty(typeof(Image), "Icon", "sprite")]
		public Sprite Sprite
		{
			get { return GetPropertyValue(() => Sprite); }
			set { OnPropertyChanged(() => Sprite, value); }
		}

		[BindProperty(typeof(Image), "Icon", "color")]
		public Color Color
		{
			get { return GetPropertyValue(() => Color); }
			set { OnPropertyChanged(() => Color, value); }
		}

		[BindProperty(typeof(Text), "Text", "color", "", false)]
		public Color TextColor
		{
			get { return GetPropertyValue(() => TextColor); }
			set { OnPropertyChanged(() => TextColor, value); }
		}

		public override void Awake()
		{
			base.Awake();
			// The inspector text doubles as the selection value compared during highlighting.
			_buttonParameter = _text;
		}

		public override void Start()
		{
			base.Start();

			// The icon is resolved from the same text, only when the Icon binding found a
			// ResourcesImage.
			if (_iconImage != null)
				_iconImage.UpdateValue(_text);
		}

		public override void ChangeHighlight(string parameter)
		{
			base.ChangeHighlight(parameter);
			// Runs alongside the base border coroutine; both wait for the colours to load.
			StartCoroutine(ApplyIconMaterial(parameter));
		}

		public IEnumerator ApplyIconMaterial(string parameter)
		{
			yield return new WaitUntil(() => _isColorsLoad);

			try
			{
				// The selected button gets _enableColor on its icon and caption; every other
				// button gets _disableColor.
				var color = parameter == _buttonParameter ? _enableColor : _disableColor;
				Color = color;
				TextColor = color;
			}
			catch (Exception ex)
			{
				// Errors from setting the bound properties are logged by message only and end just
				// this coroutine.
				Debug.LogError(ex.Message);
			}
		}
	}
}
