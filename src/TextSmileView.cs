/*
 * Pooled view for one text smile. SetData stores the model and callbacks, shows the translated
 * name through the bound Value property, and activates the view. With a non-negative timeActive,
 * Update later hides the view and calls onEndPlay; a negative value keeps it shown. Pointer clicks
 * pass the model to onClick.
 */
using System;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Table.Activity;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using DG.Tweening;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextSmileView : View<ModelView>, IPointerClickHandler
{
	private float _timeEnd;
	private TextMessageModel _model;
	private Action<TextMessageModel> _onClick;
	private Action _onEndPlay;

	[BindProperty(typeof(Text), "Value", "text", "", true)]
	public string Value
	{
		get => GetPropertyValue(() => Value);
		set => OnPropertyChanged(() => Value, value);
	}

	public void SetData(TextMessageModel model, float timeActive = -1,
		Action onEndPlay = null, Action<TextMessageModel> onClick = null)
	{
		if (timeActive < 0)
		{
			// A negative duration means the view never expires.
			_timeEnd = float.MaxValue;
		}
		else
		{
			// Example: timeActive 2 at Time.time 10 hides the view once Time.time reaches 12.
			_timeEnd = Time.time + timeActive;
		}

		_model = model;
		_onEndPlay = onEndPlay;
		_onClick = onClick;

		Value = ResourcesService.Translate(model.Name);
		SetActive(true);
	}

	public override void Update()
	{
		if (Time.time >= _timeEnd)
		{
			_onEndPlay?.Invoke();
			SetActive(false);
		}
	}

	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		_onClick?.Invoke(_model);
	}

}
