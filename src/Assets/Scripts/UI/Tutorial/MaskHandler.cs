/*
 * Builds a full-size overlay child named "Mask" that copies the host's sprite and image type but
 * draws with a shared mask material, so tutorial pages can find it by name and switch it on.
 */
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tutorial
{
	internal class MaskHandler : MonoBehaviour
	{
		/// <summary>
		/// Loaded once on first use and then shared by every handler.
		/// </summary>
		private static Material _UiMask;

		[SerializeField]
		private bool _isInitiallyActive;

		[SerializeField]
		private GameObject _mask;

		private static Material uiMask
		{
			get
			{
				if (MaskHandler._UiMask == null)
				{
					MaskHandler._UiMask = (Material)ResourcesSystem.GetObject(new ElementCategory("mask_material", "UIMask"));
				}
				return MaskHandler._UiMask;
			}
		}

		public void Start()
		{
			if (this._mask == null)
			{
				this._mask = new GameObject("Mask", new System.Type[]
				{
					typeof(RectTransform),
					typeof(Image)
				});
				this._mask.transform.SetParent(base.transform, false);
			}
			// Expects an Image on the same object; its sprite and type are mirrored so the overlay
			// matches the host's shape.
			Image component = base.gameObject.GetComponent<Image>();
			Image component2 = this._mask.GetComponent<Image>();
			component2.sprite = component.sprite;
			component2.material = MaskHandler.uiMask;
			component2.type = component.type;
			// Raycasts are off so the overlay never takes clicks meant for the host.
			component2.raycastTarget = false;
			RectTransform rectTransform = (RectTransform)this._mask.transform;
			rectTransform.anchorMin = new Vector2(0f, 0f);
			rectTransform.anchorMax = new Vector2(1f, 1f);
			rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
			this._mask.SetActive(this._isInitiallyActive);
		}
	}
}
