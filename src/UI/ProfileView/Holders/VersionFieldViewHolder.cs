/*
 * Extends the copy field with a Help action that opens a fixed support page outside the app.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ProfileView.Holders
{
	public class VersionFieldViewHolder : FieldWithCopyBtnViewHolder
	{
		public void Help()
		{
			Application.OpenURL("https://support.example/write");
		}
	}
}
