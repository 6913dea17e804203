/*
 * Lets a full-screen tutorial mask image pass clicks through to the UI beneath it. A click on the
 * mask is converted to world space and tested against every object tagged WaitClick, then against
 * every object tagged CanClick. Each hit receives the click through ExecuteEvents. For WaitClick
 * hits, a pending PreclickAction coroutine runs first and is then cleared, so it applies to one
 * click only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tutorial
{
	[RequireComponent(typeof(Image))]
	public class TutorialMaskReciver : MonoBehaviour, IPointerClickHandler
	{
		[NonSerialized]
		private Camera _camera;

		private Image _image;

		[NonSerialized]
		private List<Transform> _childs = new List<Transform>(30);

		public Func<IEnumerator> PreclickAction { get; set; }

		public void OnPointerClick(PointerEventData eventData)
		{
			OnEventExecuter(eventData, ExecuteEvents.pointerClickHandler);
		}

		/// <summary>
		/// Without a camera on the parent canvas, the position stays in screen coordinates; with
		/// one, it is projected onto the mask's own depth so it matches the world corners used in
		/// the hit tests.
		/// </summary>
		private void OnEventExecuter<T>(PointerEventData eventData, ExecuteEvents.EventFunction<T> type) where T : IEventSystemHandler
		{
			Vector2 mousePos = eventData.position;
			if (_camera == null)
			{
				Canvas canvas = GetComponentInParent<Canvas>();
				// The camera is looked up on the first click and cached.
				_camera = canvas.worldCamera;
			}
			if (_camera != null)
			{
				float distance = transform.position.z - _camera.transform.position.z;
				mousePos = _camera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, distance));
			}
			TryClick(TutorialController.ClickMaskTag, true, mousePos, eventData, type);
			TryClick(TutorialController.CanClickTag, false, mousePos, eventData, type);
		}

		/// <summary>
		/// Every tagged object whose bounds contain the point gets the click, not only the topmost
		/// one; the mask itself is skipped so it never clicks itself.
		/// </summary>
		private void TryClick<T>(string tagFind, bool containsValidate, Vector2 mousePos, PointerEventData eventData, ExecuteEvents.EventFunction<T> type) where T : IEventSystemHandler
		{
			GameObject[] targets = GameObject.FindGameObjectsWithTag(tagFind);
			bool isClicked = false;
			foreach (GameObject target in targets)
			{
				if (target != gameObject)
				{
					RectTransform rectTransform = target.GetComponent<RectTransform>();
					if (rectTransform != null && RectTransformToWorldSpace(rectTransform).Contains(mousePos))
					{
						if (containsValidate)
						{
							isClicked = true;
						}
						if (containsValidate && PreclickAction != null)
						{
							// StartCoroutine runs ExecuteEvent up to its first yield at once, so
							// PreclickAction is invoked before it is cleared below.
							StartCoroutine(ExecuteEvent(target, eventData, type));
						}
						else
						{
							TryExecute(target, eventData, type);
						}
					}
				}
			}
			if (containsValidate && isClicked)
			{
				PreclickAction = null;
			}
		}

		/// <summary>
		/// If the target has no handler of type T, the click goes to the first active child that
		/// has one and handles it; _childs is reused so no list is allocated per click.
		/// </summary>
		private void TryExecute<T>(GameObject target, PointerEventData eventData, ExecuteEvents.EventFunction<T> type) where T : IEventSystemHandler
		{
			bool executed = ExecuteEvents.Execute(target, eventData, type);
			if (!executed)
			{
				_childs.Clear();
				target.GetComponentsInChildren(_childs);
				for (int i = 0; i < _childs.Count; i++)
				{
					GameObject child = _childs[i].gameObject;
					if (child.activeSelf && child.GetComponent<T>() != null && ExecuteEvents.Execute(child, eventData, type))
					{
						break;
					}
				}
			}
		}

		private void Start()
		{
			_image = GetComponent<Image>();
		}

		private void Update()
		{
			// Keeps a custom material's tint in step with the image colour every frame; the shared
			// default material is left alone.
			if (_image.material != null && _image.material != _image.defaultMaterial)
			{
				_image.material.color = _image.color;
			}
		}

		private IEnumerator ExecuteEvent<T>(GameObject target, PointerEventData eventData, ExecuteEvents.EventFunction<T> type) where T : IEventSystemHandler
		{
			yield return PreclickAction();
			TryExecute(target, eventData, type);
		}

		/// <summary>
		/// Returns the axis-aligned box around the four world corners, so a rotated element is
		/// tested against its bounding box; z is dropped.
		/// </summary>
		private static Rect RectTransformToWorldSpace(RectTransform transform)
		{
			Vector3[] corners = new Vector3[4];
			transform.GetWorldCorners(corners);
			float maxX = TutorialController.GetMaxXValue(corners);
			float minX = TutorialController.GetMinXValue(corners);
			float maxY = TutorialController.GetMaxYValue(corners);
			float minY = TutorialController.GetMinYValue(corners);
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}
	}
}
