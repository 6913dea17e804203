/*
 * Behaves exactly as FieldWithCopyBtnViewHolder, adding no members.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ProfileView.Holders
{
	public class IdFieldViewHolder : FieldWithCopyBtnViewHolder
	{
	}
}
