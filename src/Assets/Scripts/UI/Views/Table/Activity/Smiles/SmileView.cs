/*
 * Builds the smile picker. On load it fetches the available animated and text smile models and
 * fills pooled views under two content parents, then passes the used counts to PoolHelper for the
 * leftover views. The prefabs are loaded on the first enable and kept afterwards. Each click goes
 * through SendSmile, which tries to send the smile, closes the dialog on success, and raises
 * OnSelectAnimateSmiles whether or not the send succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Table.Activity.SmaileActivity;
using UnityEngine;
using UnityEngine.UI;
using ElementCategory = Zentenex.Modules.ResourcesSystem.ElementCategory;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles
{
	public class SmileView : BaseUIView
	{
		private readonly YieldInstruction _waitEndFrame = new WaitForEndOfFrame();
		public Transform ContentGraphicsSmilies;
		public Transform ContentTextSmilies;

		private List<AnimationSmileView> _animationSmiliesViews;
		private List<TextSmileView> _textSmileViews;

		private GameObject _baseAnimationSmilies;
		private GameObject _baseTextSmilies;

		private ContentDialog _contentDialog;
		private ScrollRect _scrollSmiles;
		private GridLayoutGroup _gridLayoutGroup;
		public float ForceNavigate;

		public static event Action<IMessageModel> OnSelectAnimateSmiles;
		private void OnEnable()
		{
			// OnEnable must run before LoadData, because both prefab fields are used as pool
			// templates.
			if (_baseAnimationSmilies == null)
			{
				_baseAnimationSmilies = ResourcesSystem.GetPrefab(new ElementCategory("SmaileActivityViews", "AnimationSmiliesView"));
			}

			if (_baseTextSmilies == null)
			{
				_baseTextSmilies = ResourcesSystem.GetPrefab(new ElementCategory("SmaileActivityViews", "TextSmiliesView"));
			}
		}

		protected override IEnumerator LoadData()
		{
			// Cached so SendSmile can close the containing dialog.
			_contentDialog = GetComponentInParent<ContentDialog>();
			this.ExpandParent();
			LoadData(CollectionsFacade.GetAvailableItems<AnimateSmileModel>(), CollectionsFacade.GetAvailableItems<TextMessageModel>());
			return base.LoadData();
		}

		private void LoadData(AnimateSmileModel[] animateSmilies, TextMessageModel[] textSmile)
		{
			_animationSmiliesViews = _animationSmiliesViews ?? new List<AnimationSmileView>();

			var index = 0;
			// The loop relies on GetNextElement advancing index, so index - 1 picks the model for
			// the view just taken.
			while (index < animateSmilies.Length)
			{
				var animateSmileModel = PoolHelper.GetNextElement(_animationSmiliesViews, _baseAnimationSmilies, ref index, ContentGraphicsSmilies);
				animateSmileModel.SetData(animateSmilies[index - 1], new AnimationSmileView.SmileSetting(), null, SendSmile);
				animateSmileModel.ShowPreview();
			}

			PoolHelper.DisabeNotUsePool(_animationSmiliesViews, ref index);

			_textSmileViews = _textSmileViews ?? new List<TextSmileView>();

			index = 0;
			// Text smiles use a separate counter that grows only for available models; with 5
			// models of which 3 are available, 3 views are used.
			for (var i = 0; i < textSmile.Length; i++)
			{
				var textSmileModel = textSmile[i];

				if (textSmileModel.IsAvailable)
				{
					var textMessageView = PoolHelper.GetNextElement(_textSmileViews, _baseTextSmilies,
						ref index, ContentTextSmilies);
					textMessageView.SetData(textSmileModel, onClick: SendSmile);
					textMessageView.SetActive(true);
				}
			}

			PoolHelper.DisabeNotUsePool(_textSmileViews, ref index);
			// Resized after both lists are filled, so the layout matches the final item count.
			var contentSize = GetComponentInChildren<Extensions.ContentSize>();
			if (contentSize != null)
			{
				contentSize.Resize();
			}
			
		}
		
		private void SendSmile<TSmileModel>(TSmileModel smile) where TSmileModel : IMessageModel
		{
			if (MessageSystem.TryToSendSmile(smile))
			{
				_contentDialog.OnCloseButtonClicked();
			}
			// Raised even when the send fails.
			OnSelectAnimateSmiles?.Invoke(smile);
		}

		protected override void Close()
		{
		}
	}
}
