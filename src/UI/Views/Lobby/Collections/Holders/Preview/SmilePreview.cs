/*
 * Smile preview that resolves a collection id to an animated smile model, shows it through a
 * resources image keyed as emoji@skin, and forwards pointer clicks to an optional action. Both
 * SetData overloads drop the click action before anything else, so callers set it afterwards.
 */
using System;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Collections;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesUI;
using UI.CustomComponents;
using UI.Views.Lobby.Collections.Holders.Preview;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UI.Views.Lobby.Collections.Holders.Preview {
	public class SmilePreview : MonoBehaviour, ICollectionItemPreview, IPointerClickHandler, IPoolObject {

		#region Fields

		[SerializeField]
		private ResourcesImage _image;

		[SerializeField]
		private UnityAction _onClick;

		private AnimateSmileModel _model;
		#endregion



		public string Type => "smile";
		public String Id { get; private set; }

		private void OnEnable() {
			_image.enabled = _model != null;
		}

		public void SetData(String id) {
			SetClickAction(null);
			// An unchanged id returns early without resolving the model again.
			if (id == Id) {
				return;
			}

			Id = id;
			AnimateSmileModel model = CollectionsFacade.GetItemByCollectionId<AnimateSmileModel>(id);
			SetData(model);
		}

		public void SetData(AnimateSmileModel model) {
			SetClickAction(null);
			if (model == _model) {
				return;
			}

			_model = model;
			// A null model, e.g. from an unknown id, hides the image; OnEnable applies the same
			// rule again whenever the object is re-enabled.
			if (model == null) {
				_image.enabled = false;
			}
			else {
				Id = model.CollectionItemId;
				_image.enabled = true;
				_image.UpdateValue($"{model.Emoji}@{model.Skin}");
			}
		}

		public void SetClickAction(UnityAction action) {
			_onClick = action;
		}

		public void UpdateScale(Vector2 target) {
			transform.localScale = (Vector2) ((RectTransform) transform.parent).rect.size / target;
		}

		public void OnPointerClick(PointerEventData eventData) {
			if (_onClick != null) {
				_onClick();
			}
		}

		/// <summary>
		/// Tells the pool this object is always present.
		/// </summary>
		public Boolean isNull => false;

		GameObject ICollectionItemPreview.gameObject => gameObject;
		Transform ICollectionItemPreview.transform => transform;

		GameObject IPoolObject.gameObject => gameObject;
		Transform IPoolObject.transform => transform;
	}
}
