/*
 * Sizes its own RectTransform to the Text's preferred layout size, clamped per axis, and notifies
 * subscribers added through OnSizeChangeAdd whenever a new preferred size is applied. Awake and
 * Start check both axes unconditionally. Update checks them only while ValidateTextChange reports
 * a recent text change. Each axis remembers the last preferred size it saw and does nothing until
 * that value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Text))]
	[ExecuteInEditMode]
	public class TextSizeControl : ControlSizeComponent
	{
		#region private variables
		private Text _text;
		private event Action _onChangeSize;

		/// <summary>
		/// For each axis, x is the minimum and y the maximum size in pixels.
		/// </summary>
		public Vector2 MinMaxWidth = new Vector2(50, 400);
		public Vector2 MinMaxHeigth = new Vector2(0, 100);

		private float _lastPreferredWidth;
		private float _lastPreferredHeight;

		private float _lastTextChangeTimeValidate;
		private string _lastTextValue;
		#endregion

		void Awake()
		{
			this._text = this.GetComponent<Text>();
			this.RectTransform = this.transform as RectTransform;
			// The non-short-circuit | makes sure both axes are recomputed even when the width has
			// already changed.
			if (ValidateWidth() | ValidateHeight())
			{
				_onChangeSize?.Invoke();
			}
		}

		void Start()
		{
			if (ValidateWidth() | ValidateHeight())
			{
				_onChangeSize?.Invoke();
			}
		}

		private void Update()
		{
			// && skips measuring once the text has been unchanged for more than a second.
			if (ValidateTextChange() && (ValidateWidth() | ValidateHeight()))
			{
				_onChangeSize?.Invoke();
			}
		}

		/// <summary>
		/// Returns true on a text change and for one second after it: a change at time 5 keeps this
		/// true until time 6.
		/// </summary>
		private bool ValidateTextChange()
		{
			if (this._text == null)
				return false;

			if(_lastTextValue != this._text.text)
			{
				_lastTextValue = this._text.text;
				_lastTextChangeTimeValidate = Time.time + 1.0f;
				return true;
			}

			return Time.time < _lastTextChangeTimeValidate;
		}

		/// <summary>
		/// The stored value is the unclamped preferred height, so a preferred 130 with maximum 100
		/// sets the height to 100, and later calls compare against 130. Because the stored sizes
		/// start at 0, an initial preferred size of 0 leaves the rect untouched.
		/// </summary>
		private bool ValidateHeight()
		{
			var rectTransform = this.RectTransform;

			var newHeight = LayoutUtility.GetPreferredHeight(rectTransform);

			if (Mathf.Approximately(newHeight, _lastPreferredHeight))
				return false;

			_lastPreferredHeight = newHeight;

			if (newHeight > MinMaxHeigth.y)
			{
				var sizeDelta = rectTransform.sizeDelta;

				sizeDelta.y = MinMaxHeigth.y;

				rectTransform.sizeDelta = sizeDelta;
			}
			else if (newHeight < MinMaxHeigth.x)
			{
				var sizeDelta = rectTransform.sizeDelta;

				sizeDelta.y = MinMaxHeigth.x;

				rectTransform.sizeDelta = sizeDelta;
			}
			else
			{
				var sizeDelta = rectTransform.sizeDelta;

				sizeDelta.y = newHeight;

				rectTransform.sizeDelta = sizeDelta;
			}

			return true;
		}

		/// <summary>
		/// With MinMaxWidth (50, 400), a preferred 30 gives 50 and 250 gives 250. A preferred 500
		/// gives 400 with wrapping turned on, so the text breaks lines inside that width. At or
		/// below the maximum the text overflows horizontally instead.
		/// </summary>
		private bool ValidateWidth()
		{
			var rectTransform = this.RectTransform;

			var newWidth = LayoutUtility.GetPreferredWidth(rectTransform);

			if (Mathf.Approximately(newWidth, _lastPreferredWidth))
				return false;

			_lastPreferredWidth = newWidth;

			if (newWidth > MinMaxWidth.y)
			{
				var sizeDelta = rectTransform.sizeDelta;

				sizeDelta.x = MinMaxWidth.y;

				rectTransform.sizeDelta = sizeDelta;

				this._text.horizontalOverflow = HorizontalWrapMode.Wrap;
			}
			else
			if (newWidth < MinMaxWidth.x)
			{
				var sizeDelta = rectTransform.sizeDelta;

				sizeDelta.x = MinMaxWidth.x;

				rectTransform.sizeDelta = sizeDelta;
				this._text.horizontalOverflow = HorizontalWrapMode.Overflow;
			}
			else
			{
				var sizeDelta = rectTransform.sizeDelta;

				sizeDelta.x = newWidth;

				rectTransform.sizeDelta = sizeDelta;

				this._text.horizontalOverflow = HorizontalWrapMode.Overflow;
			}

			return true;
		}

		public override void OnSizeChangeAdd(Action action)
		{
			_onChangeSize += action;
		}
		public override void OnSizeChangeRemove(Action action)
		{
			_onChangeSize -= action;
		}
	}
}
