/*
 * Dialog shown when a sent message failed. Start clears, then attaches the button handlers so they
 * are never doubled. OnDestroy removes them.
 */
using System.Collections;
using Assets.Scripts.UI.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
	internal partial class MessageSendFailDialog : BaseUIView
	{
		[SerializeField]
		private Text _descriptionLabel;

		[SerializeField]
		private Button _sendAgainButton;

		[SerializeField]
		private Button _deleteButton;

		private void Start()
		{
			ClearEvents();
			_sendAgainButton.onClick.AddListener(OnSendAgainButtonClick);
			_deleteButton.onClick.AddListener(OnDeleteButtonClick);
		}

		private void OnDestroy()
		{
			ClearEvents();
		}

		private void ClearEvents()
		{
			_sendAgainButton.onClick.RemoveListener(OnSendAgainButtonClick);
			_deleteButton.onClick.RemoveListener(OnDeleteButtonClick);
		}

		public override IEnumerator Show()
		{
			// The parent is expanded before the base show routine runs.
			this.ExpandParent();
			return base.Show();
		}
	}
}
