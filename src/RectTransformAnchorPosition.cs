/*
 * When active, repositions the rect each time its dimensions change. It derives anchoredPosition
 * from how far the current pivot is from _toPivot on each axis.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class RectTransformAnchorPosition : MonoBehaviour
{
	private RectTransform _rectTransform;

	[SerializeField]
	private bool _active;

	[SerializeField]
	private Vector2 _toPivot;

	[SerializeField]
	private Vector2 _toPostion;


	public void SetActive(bool value) => _active = value;

	[ContextMenu("OnRectTransformDimensionsChange")]
	void OnRectTransformDimensionsChange()
	{
		if (!_active)
			return;
		
		if (_rectTransform == null)
			_rectTransform = GetComponent<RectTransform>();
		
		var pivot = _rectTransform.pivot;
		var result = _toPostion;
		
		// Per axis with d = pivot minus target, d of 0 keeps _toPostion. With d of 1, position 20
		// and width 200, the lerp gives 200, and adding half of 20 gives 210.
		for (int i = 0; i < 2; ++i)
		{
			var value = pivot[i] - _toPivot[i];

			result[i] = Mathf.LerpUnclamped(_toPostion[i], _rectTransform.rect.size[i], value);
			
			if (Mathf.Abs(value) > 0)
			{
				result[i] += _toPostion[i] / 2 * (value > 0 ? 1 : -1);
			}
		}

		_rectTransform.anchoredPosition = result;
	}
}
