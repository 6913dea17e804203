/*
 * Sizes a RectTransform from a base size, optionally picking the width from the screen aspect, and
 * applies queued height and width expansions one per frame per axis. Expansions are offsets from
 * the base size, not running totals, and Update ignores them until Start has set the base.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared
{
	class SizeFitter : MonoBehaviour
	{
		[SerializeField]
		private Vector2 _initialSize;

		[SerializeField]
		private bool _useWidthMatch;

		[ConditionalHide("_useWidthMatch", true)]
		[SerializeField]
		private Vector2 _widthMinMax;

		private RectTransform _content;
		// Created with the component, so values queued before Start are kept and applied once it has run.
		private Queue<float> _heightValues = new Queue<float>();
		private Queue<float> _widthValues = new Queue<float>();

		private bool _isInitialized;

		public void Start()
		{
			_content = (RectTransform)gameObject.GetComponent<Transform>();

			// Index 0 is width and 1 is height; a zero in the serialized size is taken from the
			// current sizeDelta.
			for (int i = 0; i < 2; i++)
			{
				if (Mathf.Approximately(_initialSize[i], 0))
				{
					_initialSize[i] = _content.sizeDelta[i];
				}
			}

			if (_useWidthMatch)
			{
				var minDimension = Mathf.Min(Screen.width, Screen.height);
				var maxDimension = Mathf.Max(Screen.width, Screen.height);
				var current16_9 = (float)minDimension / maxDimension;

				// Maps the aspect between 16:9 (0.5625) and 4:3 (0.75) onto 0..1, so 16:9 gives
				// _widthMinMax.x and 4:3 gives .y; Mathf.Lerp clamps screens beyond those ends.
				var currentLerpValue = (current16_9 - 0.5625f) / (0.75f - 0.5625f);
				_initialSize[0] = Mathf.Lerp(_widthMinMax.x, _widthMinMax.y, currentLerpValue);
			}

			_content.sizeDelta = _initialSize;
			
			_isInitialized = true;
		}

		public void Update()
		{
			if (!_isInitialized)
			{
				return;
			}

			var needUpdate = false;
			if (_heightValues != null && _heightValues.Count > 0)
			{
				// Only one queued value per axis is applied each frame, so several calls spread
				// over frames; base height 200 with ExpandHeight(40) gives 240.
				var height = _heightValues.Dequeue();
				_content.sizeDelta = new Vector2(_content.sizeDelta.x, _initialSize.y + height);

				needUpdate = true;
			}

			if (_widthValues != null && _widthValues.Count > 0)
			{
				var width = _widthValues.Dequeue();
				_content.sizeDelta = new Vector2(_initialSize.x + width, _content.sizeDelta.y);

				needUpdate = true;
			}

			if (needUpdate)
			{
				_content.ForceUpdateRectTransforms();
			}
		}

		public void ResetSize()
		{
			// Restores the base size at once; expansions still queued are applied in later frames.
			if (!_isInitialized || !enabled)
			{
				return;
			}

			_content.sizeDelta = _initialSize;
			_content.ForceUpdateRectTransforms();
		}

		public void ExpandHeight(float value)
		{
			// Calls made while disabled are dropped, not queued.
			if (!enabled)
			{
				return;
			}

			_heightValues.Enqueue(value);
		}

		public void ExpandWidth(float value)
		{
			if (!enabled)
			{
				return;
			}

			_widthValues.Enqueue(value);
		}
	}
}
