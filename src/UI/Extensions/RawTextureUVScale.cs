/*
 * Recomputes the RawImage uvRect size whenever the rect's dimensions change, keeping its position.
 * The context menu runs the same step by hand.
 */
namespace UI.Extensions
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Автоматически изменяет UvRect для сохранения 
	/// пропорционального растягивания текстуры
	/// </summary>

	[RequireComponent(typeof(RawImage))]
	[ExecuteInEditMode]
	public class RawTextureUVScale : MonoBehaviour
	{
		[SerializeField]
		[HideInInspector]
		private RawImage _image;

		[SerializeField]
		private float _scale = 1.0f;

		[SerializeField]
		[Range(0,1)]
		private float _math = 1.0f;

		[ContextMenu("Resize")]
		void OnRectTransformDimensionsChange()
		{
			if (_image == null)
			{
				_image = GetComponent<RawImage>();
			}

			if (_image == null)
				return;

			var rectTransform = _image.rectTransform;

			var sizeDelta = new Vector2
				(
					CalcWithMath(rectTransform.rect.width),
					CalcWithMath(rectTransform.rect.height)
				);

			_image.uvRect = new Rect(_image.uvRect.position, sizeDelta);
		}

		/// <summary>
		/// Divides by a reference length blended from width (_math 0) to height (_math 1), then
		/// scales. A 200×100 rect with _scale 1 gives uv size (2, 1) with _math 1, and (1, 0.5)
		/// with _math 0.
		/// </summary>
		private float CalcWithMath(float size)
		{
			var pixelSize = _image.rectTransform.rect.size;

			return (size / Mathf.Lerp(pixelSize.x, pixelSize.y, _math)) * _scale;
		}
	}
}
