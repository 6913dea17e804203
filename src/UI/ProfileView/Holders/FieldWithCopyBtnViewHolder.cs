/*
 * Shows a value in a label and, on Copy, puts it on the clipboard. It then shows the profile
 * clipboard panel when a message was given and runs an optional extra action.
 */
using Assets.Scripts.UI.Views.Lobby.Profile;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI.ProfileView.Holders
{
	public class FieldWithCopyBtnViewHolder : ViewHolder
	{
		private string _value;
		private string _messageIfCopy;

		[SerializeField]
		private Text _label;
		[SerializeField]
		private UnityAction _onCopyAction;

		public void SetData(string id, string messageIfCopy, UnityAction onCopyAction = null)
		{
			_value = id;
			_label.text = id;
			_messageIfCopy = messageIfCopy;
			_onCopyAction = onCopyAction;
		}

		public void Copy()
		{
			// The stored value is copied, not the label text. The message itself is not displayed;
			// a non-empty one only activates the panel, and only inside a ProfileActivity.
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
