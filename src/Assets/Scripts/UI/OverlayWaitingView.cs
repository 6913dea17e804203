/*
 * Full-screen waiting overlays registered by GameObject name and reached through static Get,
 * Activate and Hide. Each view keeps a stack of messages, newest first, and displays the front
 * one. The overlay stays active until every message has been hidden. LateUpdate plays an
 * AnimationClip forwards while active and backwards while inactive, then stops and runs the front
 * message's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using Assets.Scripts.Services.Resources;
using Zentenex.Helper;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
	public class OverlayWaitingView : MonoBehaviour
	{
		public static class Names
		{
			public const string Normal = "NormalView";
			public const string ChangeLevel = "ChangeLevelView";
		}

		private class MessageModel
		{
			public readonly string Title;
			public readonly string Message;
			public readonly Action OnComplete;

			public MessageModel(string message, Action onComplete) : this(null, message, onComplete) { }

			public MessageModel(string title, string message, Action onComplete)
			{
				Title = title;
				Message = message;
				OnComplete = onComplete;
			}
		}

		/// <summary>
		/// One view per GameObject name, filled in Awake.
		/// </summary>
		private static readonly Dictionary<string, OverlayWaitingView> _instances = new Dictionary<string, OverlayWaitingView>();

		[SerializeField]
		private string _defTitle;
		[SerializeField]
		private TextMeshProUGUI _title;
		[SerializeField]
		private TextMeshProUGUI _message;
		[SerializeField]
		private CanvasGroup _canvasGroup;
		[SerializeField]
		private AnimationClip _animation;

		[NonSerialized]
		private float _target;
		[NonSerialized]
		private readonly LinkedList<MessageModel> _messagesStack = new LinkedList<MessageModel>();

		private Action _onShownComplete;


		/// <summary> Is any OverlayWaitingView active </summary>
		public static bool IsAnyActive => _instances.Values.Any(instance => instance.IsActive);


		/// <summary> Get instance by OverlayWaitingView name </summary>
		public static OverlayWaitingView Get(string id)
		{
			return _instances.ContainsKey(id) ? _instances[id] : null;
		}

		/// <summary> Activate OverlayWaitingView by OverlayWaitingView name </summary>
		public static OverlayWaitingView Activate(string id, string text, Action onShownComplete = null)
		{
			var view = Get(id);
			if (view != null)
			{
				view.Show(text, onShownComplete);
			}
			return view;
		}

		/// <summary> Deactivate OverlayWaitingView by OverlayWaitingView name </summary>
		public static void Hide(string id, string message)
		{
			var view = Get(id);
			if (view != null)
			{
				view.Hide(message);
			}
		}


		/// <summary> Is OverlayWaitingView active </summary>
		public bool IsActive { get; private set; }

		/// <summary>
		/// Registers this view when IsDestroy holds for the instance stored under its name. If a
		/// different view is already stored there, this one destroys its own GameObject.
		/// </summary>
		private void Awake()
		{
			var instance = Get(name);
			UnityEngine.Debug.LogWarning("INIT " + name);
			if (instance.IsDestroy())
			{
				_instances[name] = this;
				_target = 0;
			}
			else if (!ReferenceEquals(instance, this))
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Enables the component on each change so that LateUpdate animates toward the new state.
		/// Raycast blocking is switched on here but is only switched off after the hide animation
		/// ends.
		/// </summary>
		private void SetActive(bool value)
		{
			if (IsActive == value)
			{
				return;
			}

			SyrinoLogger.Log("Set active waiting view: " + value);
			IsActive = value;
			if (value)
			{
				_canvasGroup.blocksRaycasts = true;
			}
			enabled = true;
		}

		/// <summary>
		/// Removes only the first entry whose text matches exactly, using ordinal comparison.
		/// </summary>
		private void RemoveWithMessage(string message)
		{
			for (var cur = _messagesStack.First; cur != null; cur = cur.Next)
			{
				var curMessage = cur.Value.Message;
				if (curMessage.Equals(message, StringComparison.Ordinal))
				{
					_messagesStack.Remove(cur);
					break;
				}
			}
		}

		/// <summary> Deactivate overlay </summary>
		public void Hide(string message)
		{
			SyrinoLogger.Log("Deactivate waiting view: " + message);
			RemoveWithMessage(message);
			// While other messages remain, the overlay stays up and shows the new front message
			// with its callback.
			if (_messagesStack.Count > 0)
			{
				UpdateValues();
				return;
			}

			SetActive(false);
		}

		/// <summary> Activate overlay </summary>
		public void Show(string text, Action onShownComplete = null)
		{
			SyrinoLogger.Log("Activate waiting view: " + text);
			// A message already on the stack is not added again, and its callback is not replaced.
			for (var cur = _messagesStack.First; cur != null; cur = cur.Next)
			{
				if (cur.Value.Message == text)
					return;
			}

			_messagesStack.AddFirst(new MessageModel(text, onShownComplete));
			UpdateValues();
			SetActive(true);
			enabled = true;
		}

		private void UpdateValues()
		{
			// Needs a non-empty stack; a null Title uses the translated default title.
			var first = _messagesStack.First.Value;
			if (_title != null)
			{
				_title.text = first.Title ?? ResourcesService.Translate(_defTitle);
			}
			_message.text = first.Message;
			_onShownComplete = first.OnComplete;
		}

		/// <summary>
		/// _target is the clip time in seconds and moves with frame time; with a 0.5 s clip at 60
		/// fps, a show takes about 30 frames. Reaching either end stops the animation.
		/// </summary>
		private void LateUpdate()
		{
			var deltaStep = Time.deltaTime;
			if (IsActive)
			{
				_target += deltaStep;
			}
			else
			{
				_target -= deltaStep;
			}

			var needStop = _target <= 0 || _target >= _animation.length;
			_target = Mathf.Clamp(_target, 0, _animation.length);
			_animation.SampleAnimation(gameObject, _target);
			if (needStop)
			{
				OnCompleteAnimations();
			}
		}

		private void OnCompleteAnimations()
		{
			enabled = false;
			if (!IsActive)
			{
				_canvasGroup.blocksRaycasts = false;
			}

			// The callback is cleared before it runs, so each assigned callback fires once.
			var onShownComplete = _onShownComplete;
			if (onShownComplete != null)
			{
				_onShownComplete = null;
				onShownComplete();
			}
		}
	}
}
