/*
 * Same copy behaviour as FieldWithCopyBtnViewHolder, for a TextMeshPro label with an optional
 * translated title before the value.
 */
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Zentenex.Modules.InfiniteScroll;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI.ProfileView.Holders
{
	public class TextMeshFieldWithCopyBtnViewHolder : ViewHolder
	{
		[SerializeField]
		private string _title;

		private string _value;
		private string _messageIfCopy;

		[SerializeField]
		private TextMeshProUGUI _label;
		[SerializeField]
		private UnityAction _onCopyAction;

		public void SetData(string id, string messageIfCopy, UnityAction onCopyAction = null)
		{
			_value = id;

			// Only the label gets the title. With a title that translates to "ID: " and id "42",
			// the label reads "ID: 42" while Copy puts "42" on the clipboard.
			if (!string.IsNullOrEmpty(_title))
			{
				id = ResourcesService.Translate(_title) + id;
			}
			_label.text = id;

			_messageIfCopy = messageIfCopy;
			_onCopyAction = onCopyAction;
		}

		public void Copy()
		{
			UniClipboard.SetText(_value);

			if (!string.IsNullOrEmpty(_messageIfCopy))
			{
				var profileActivity = GetComponentInParent<ProfileActivity>();
				if (profileActivity != null)
					profileActivity.ClipboardPanelActivate();
			}

			_onCopyAction?.Invoke();
		}
	}
}
