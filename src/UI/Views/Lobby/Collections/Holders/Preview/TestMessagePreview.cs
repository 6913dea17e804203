/*
 * Text phrase preview that shows a TextMessageModel's message in a label and passes the model to
 * an optional action when OnClicked is called. Its id is read from the current model, so it is
 * null until data is set and again after Clear.
 */
using System;
using Assets.Scripts.Logs;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Views.Lobby.Collections.Holders.Preview {
	public class TestMessagePreview : MonoBehaviour, ICollectionItemPreview {

		#region Fields

		[SerializeField]
		private TextMeshProUGUI _textLabel;

		[SerializeField]
		private UnityAction<TextMessageModel> _onClick;

		#endregion



		public string Type => "text";
		public String Id => Model == null ? null : Model.CollectionItemId;
		public TextMessageModel Model { get; private set; }

		public void SetClickAction(UnityAction<TextMessageModel> action) {
			_onClick = action;
		}

		public void SetData(TextMessageModel model) {
			Model = model;
			_textLabel.text = model.Message;
			// Setting data drops any click action, so SetClickAction must follow SetData.
			_onClick = null;
		}

		//ICollectionItemPreview implementation

		public void SetData(String id) {
			var model = CollectionsFacade.GetItemByCollectionId<TextMessageModel>(id);
			// An unknown id keeps the previous model and text, and it is reported both to the
			// local error log and, through the remote logger, under CollectionsError.
			if (model != null) {
				SetData(model);
			} else {
				String errorMessage = $"TestMessagePreview:: SetDataError: Not found text smile model with id: \"{id}\"";
				InstanceBase<RemoteLogger>.Execute(() => { InstanceBase<RemoteLogger>.Instance.LogMessage("CollectionsError", errorMessage); });
				SyrinoLogger.LogError(errorMessage);
			}
		}

		public void UpdateScale(Vector2 target) {
			transform.localScale = (Vector2) ((RectTransform) transform.parent).rect.size / target;
		}

		#region CustomLogic

		public void OnClicked() {
			if (_onClick != null) {
				_onClick(Model);
			}
		}

		public void Clear() {
			// The label keeps its last text.
			Model = null;
			_onClick = null;
		}

		#endregion

		GameObject ICollectionItemPreview.gameObject => gameObject;
		Transform ICollectionItemPreview.transform => transform;
	}
}
