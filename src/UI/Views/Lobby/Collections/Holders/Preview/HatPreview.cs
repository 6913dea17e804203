/*
 * Hat preview for the collection screen: SetData records the id and hands it to the hat component
 * to display.
 */
using System;
using Assets.Scripts.UI.Extensions;
using Zentenex.Helper;
using UI.CustomComponents;
using UI.Views.Lobby.Collections.Holders.Preview;
using UnityEngine;

namespace UI.Views.Lobby.Collections.Holders.Preview {
	public class HatPreview : MonoBehaviour, ICollectionItemPreview {

		[SerializeField]
		private HatComponent _hatComponent;

		public string Type => "hat";
		public String Id { get; private set; }

		//ICollectionItemPreview implementation

		public void SetData(String id) {
			Id = id;
			_hatComponent.SetHat(id);
		}

		public void UpdateScale(Vector2 target) {
			// Scale is the parent rect size divided by the target on each axis, e.g. parent
			// 200x100 with target 100x100 gives 2x1; the parent must be a RectTransform.
			transform.localScale = (Vector2) ((RectTransform) transform.parent).rect.size / target;
		}

		GameObject ICollectionItemPreview.gameObject => gameObject;
		Transform ICollectionItemPreview.transform => transform;
	}
}
