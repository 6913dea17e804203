/*
 * Scrolls a translated line of text leftward in an endless loop inside a masked horizontal strip.
 * Start fills the strip with enough copies of the first child text to cover it and lets the
 * HorizontalLayoutGroup place them once. SetAllToLine then disables the group and takes over
 * positioning. Update moves every copy left each frame and moves the leftmost copy to the right
 * end once it leaves the mask. _isInit keeps Update idle until this setup is done.
 */
using Assets.Scripts.Services.Resources;
using Zentenex.Helper;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
	[RequireComponent(typeof(RectMask2D), typeof(HorizontalLayoutGroup))]
	public class MoveLineText : MonoBehaviour
	{
		private RectTransform _mask;
		private HorizontalLayoutGroup _layoutGroup;
		private TextMeshProUGUI[] _texts;

		public string LocalizeText;
		public float LeftOffset;
		public float Speed;

		private bool _isInit;
		private int _leftIndex;
		private float _leftMask;

		private IEnumerator Start()
		{
			_isInit = false;
			yield return null;
			_layoutGroup = GetComponent<HorizontalLayoutGroup>();
			var first = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
			first.text = ResourcesService.Translate(LocalizeText);
			first.CalculateLayoutInputHorizontal();
			first.rectTransform.sizeDelta = new Vector2(first.preferredWidth, first.rectTransform.sizeDelta.y);
			_mask = (RectTransform)transform;
			// Makes enough copies to span the mask, never fewer than two; a 500-wide mask and
			// 200-wide text give ceil(2.5) = 3 copies.
			var countText = Mathf.Max(Mathf.CeilToInt(_mask.rect.size.x / first.rectTransform.rect.size.x), 2);
			_texts = new TextMeshProUGUI[countText];
			_texts[0] = first;

			for (var i = 1; i < countText; i++)
			{
				var textGo = Instantiate(first.gameObject, transform);
				_texts[i] = textGo.GetComponent<TextMeshProUGUI>();
				first.CalculateLayoutInputHorizontal();
				first.rectTransform.sizeDelta = new Vector2(first.preferredWidth, first.rectTransform.sizeDelta.y);
			}

			_layoutGroup.enabled = true;
			_layoutGroup.CalculateLayoutInputHorizontal();
			_layoutGroup.SetLayoutHorizontal();
			// Waits for the end of the frame so the layout group's placement has been applied
			// before SetAllToLine reads corners.
			yield return new WaitForEndOfFrame();
			SetAllToLine();
		}

		private void SetAllToLine()
		{
			_layoutGroup.enabled = false;
			var position = TransformHelper.Direction.Left;
			_leftMask = _mask.GetCorner(position).x;
			var offset = _texts[0].rectTransform.GetCorner(position);
			var delta = _leftMask - offset.x - LeftOffset;

			foreach (var text in _texts)
			{
				text.rectTransform.anchoredPosition -= Vector2.right * delta;
			}

			_leftIndex = 0;
			_isInit = true;
		}

		private void Update()
		{
			if (!_isInit) return;
			var deltaMove = Vector2.right * Speed * Time.deltaTime;

			for (var i = 0; i < _texts.Length; i++)
			{
				_texts[i].rectTransform.anchoredPosition -= deltaMove;

				if (i == _leftIndex)
				{
					ValideteBorder(i);
				}
			}
		}

		private void ValideteBorder(int index)
		{
			TextMeshProUGUI text = _texts[index];
			var right = text.rectTransform.GetCorner(TransformHelper.Direction.Right).x;

			if (right < _leftMask)
			{
				// The copy just before the leftmost one in ring order is the rightmost copy; with
				// 3 copies and _leftIndex 0 it is index 2.
				var prevIndex = (_texts.Length - 1 + _leftIndex) % _texts.Length;
				// Subtracting Vector2.left adds to x, so this copy lands one width plus the layout
				// spacing to the right of the rightmost copy.
				text.rectTransform.anchoredPosition = _texts[prevIndex].rectTransform.anchoredPosition - Vector2.left * (_texts[prevIndex].rectTransform.rect.width + _layoutGroup.spacing);
				_leftIndex++;
				if (_leftIndex == _texts.Length)
				{
					_leftIndex = 0;
				}
			}
		}
	}
}
