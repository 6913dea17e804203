/*
 * Base for one selectable button in a parameter group. On click it forwards its own parameter to
 * the container. When the container announces a selection, the button tints its border with the
 * selected or unselected background colour. Colours are loaded from ResourcesSystem in Start, and
 * the highlight coroutines wait on _isColorsLoad, so a highlight requested before Start still
 * applies once the colours arrive. Subclasses set _buttonParameter in Awake.
 */
using System;
using System.Collections;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.CreateGame
{
	internal abstract class RoomParameterButtonView : View<ModelView>
	{
		[SerializeField]
		private ButtonsContainerView _buttonsContainer;
		[SerializeField]
		private string _spritesContainer;

		public ButtonsContainerView Container { get { return _buttonsContainer; } }
		/// <summary>
		/// The value this button stands for; it is compared with the container's selection.
		/// </summary>
		protected string _buttonParameter;

		protected Color _disableColor;
		protected Color _enableColor;
		/// <summary>
		/// Set at the end of Start; the highlight coroutines block until it is true.
		/// </summary>
		protected bool _isColorsLoad;

		private Color[] _colorsBackground;
		private Image _border;

		public override void Start()
		{
			base.Start();

			if (string.IsNullOrEmpty(_spritesContainer))
				_spritesContainer = "footer_sprites";

			_border = GetComponent<Image>();
			// Index 0 is the selected background and index 1 the unselected one.
			_colorsBackground = new Color[2];
			_colorsBackground[0] = (Color)ResourcesSystem.GetObject(new ElementCategory("Colors", "EnableFilterBackground"));
			_colorsBackground[1] = (Color)ResourcesSystem.GetObject(new ElementCategory("Colors", "DisableFilterBackground"));
			_disableColor = (Color)ResourcesSystem.GetObject(new ElementCategory("Colors", "DisableFilter"));
			_enableColor = (Color)ResourcesSystem.GetObject(new ElementCategory("Colors", "EnableFilter"));
			_isColorsLoad = true;
		}

		public void OnButtonClick()
		{
			_buttonsContainer.OnButtonClick(_buttonParameter);
		}

		public virtual void ChangeHighlight(string parameter)
		{
			StartCoroutine(ApplyMaterial(parameter));
		}

		public IEnumerator ApplyMaterial(string parameter)
		{
			// Waits because a container may select a value before this button's Start has loaded
			// the colours.
			yield return new WaitUntil(() => _isColorsLoad);

			if (_colorsBackground != null)
				_border.color = parameter.Equals(_buttonParameter) ? _colorsBackground[0] : _colorsBackground[1];
		}
	}
}
