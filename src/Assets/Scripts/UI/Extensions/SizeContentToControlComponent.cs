/*
 * Keeps this RectTransform sized to another ControlSizeComponent's RectTransform plus an offset,
 * on the axes chosen by the two flags. Start subscribes UpdateSize to that component's size-change
 * notification and OnDestroy unsubscribes it, so the resize runs only when the other component
 * reports a change. The context menu entry subscribes by hand.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Extensions
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public class SizeContentToControlComponent : MonoBehaviour
	{
		#region private variables
		[SerializeField]
		private bool _isHorizontal;
		[SerializeField]
		private bool _isVertical;
		[SerializeField]
		private Vector2 _offset;
		[SerializeField]
		private ControlSizeComponent _controllComponent;
		private RectTransform _rectTransform;
		#endregion

		private void OnDestroy()
		{
			if (_controllComponent != null)
			{
				_controllComponent.OnSizeChangeRemove(UpdateSize);
			}
		}

		[ContextMenu("Lisent")] 
		private void AddLisener()
		{
			if (_controllComponent != null)
			{
				_controllComponent.OnSizeChangeAdd(UpdateSize);
			}
		}
		void Start()
		{
			if (_controllComponent != null)
			{
				_controllComponent.OnSizeChangeAdd(UpdateSize);
			}

			_rectTransform = this.transform as RectTransform;
		}

		private void UpdateSize()
		{
			if (_controllComponent != null)
			{
				// With both flags the whole size is copied: control (200, 50) with offset (10, 4)
				// gives (210, 54). With one flag only that axis changes, and with neither flag the
				// size is written back unchanged.
				if(_isVertical && _isHorizontal)
				{
					_rectTransform.sizeDelta = _controllComponent.RectTransform.sizeDelta + _offset;
				}
				else
				{
					var sizeDelta = _rectTransform.sizeDelta;

					if (_isHorizontal)
					{
						sizeDelta.x = _controllComponent.RectTransform.sizeDelta.x + _offset.x;
					}
					else if(_isVertical)
					{
						sizeDelta.y = _controllComponent.RectTransform.sizeDelta.y + _offset.y;
					}

					_rectTransform.sizeDelta = sizeDelta;
				}
			}
		}
	}
}
