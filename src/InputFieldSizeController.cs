/*
 * Grows and shrinks an input field's viewport with its text content, up to a height limit, and
 * keeps the scroll at the bottom. Update compares the content height with the value cached in the
 * previous frame and passes the difference on. Growth steps are pushed onto a stack, so shrinking
 * undoes them one at a time. Clearing the text undoes them all. OnChangeSize listeners receive
 * each applied change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldSizeController : MonoBehaviour
{
	[SerializeField] private RectTransform _content;
	[SerializeField] private RectTransform _viewport;
	[SerializeField] private ScrollRect _scrollRect;
	[SerializeField] private AdvancedInputFieldPlugin.AdvancedInputField _inputField;
	[SerializeField] private float _maxInputFieldHeight = 350;

	/// <summary>
	/// Popped values are applied whatever the current shrink amount is. For example, growth steps
	/// of 20 and 20 followed by a shrink of 5 remove 20.
	/// </summary>
	private Stack<float> _deltaHeightStack = new Stack<float>();

	private float _contentCachedHeight;
	private float _viewportOffsetMaxYOnStart;
	private float _viewportHeightOnStart;
	private float _viewportCachedHeight;

	public event Action<float> OnChangeSize;
	
	public float InputHeight => _viewport.rect.height;
	public float InputHeightDeltaFromStart
	{
		get
		{
			// The start height is taken on the first read with a non-zero viewport height and kept
			// from then on.
			if (_viewportHeightOnStart == 0)
				if (_viewport.rect.height != 0)
					_viewportHeightOnStart = _viewport.rect.height;
			
			return _viewport.rect.height - _viewportHeightOnStart;
		}
	}

	public float InputHeightDelta => _viewport.rect.height - _viewportCachedHeight;

	private void Start()
	{
		_viewportOffsetMaxYOnStart = _viewport.offsetMax.y;
		ClearEvents();

		_inputField.OnValueChanged.AddListener(OnInputValueChange);
	}

	private void Update()
	{
		if (_contentCachedHeight != _content.rect.height)
		{
			var heightDelta = _content.rect.height - _contentCachedHeight;
			OnContentSizeChanged(heightDelta);
		}
			
		_viewportCachedHeight = _viewport.rect.height;
		_contentCachedHeight = _content.rect.height;
	}

	private void OnDestroy()
	{
		ClearEvents();
	}

	private void ClearEvents()
	{
		_inputField.OnValueChanged.RemoveListener(OnInputValueChange);
	}

	private void OnInputValueChange(string inputValue)
	{
		if (inputValue == string.Empty)
			ResetSize();
	}

	private void OnContentSizeChanged(float heightDelta)
	{
		// Grows while the content is taller than the viewport and under _maxInputFieldHeight.
		// Shrinks while the content is shorter and the viewport top is still above its start
		// offset.
		if (_content.rect.height > _viewport.rect.height && _content.rect.height < _maxInputFieldHeight ||
		    _content.rect.height < _viewport.rect.height && _viewport.offsetMax.y > _viewportOffsetMaxYOnStart)
		{
			ResizeViewport(heightDelta);
			OnChangeSize?.Invoke(heightDelta);
		}
			
		ScrollToBottom();
	}

	private void ResizeViewport(float heightDelta)
	{
		if (heightDelta > 0)
		{
			_deltaHeightStack.Push(heightDelta);
			_viewport.offsetMax += new Vector2(_viewport.sizeDelta.x, heightDelta);
		}
		else
		{
			if (_deltaHeightStack.Count > 0)
			{
				var subValue = _deltaHeightStack.Pop();
				_viewport.offsetMax += new Vector2(_viewport.sizeDelta.x, -subValue);
			}
		}
	}

	private void ResetSize()
	{
		var endDelta = 0f;
		while (_deltaHeightStack.Count > 0)
			endDelta += _deltaHeightStack.Pop();

		_viewport.offsetMax = new Vector2(_viewport.sizeDelta.x, _viewportOffsetMaxYOnStart);

		// Reports the sum of the popped growth steps as a positive number; for example, steps of
		// 20 and 30 report 50.
		OnChangeSize?.Invoke(endDelta);
	}

	private void ScrollToBottom()
	{
		_scrollRect.normalizedPosition = new Vector2(1, 0);
	}
}
