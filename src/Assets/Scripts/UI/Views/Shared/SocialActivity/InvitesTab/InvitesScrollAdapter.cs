/*
 * Feeds the invites list to an InfiniteScrollRect. Every position uses the single InvitePrototype
 * category and an InvitesListItem holder. Binding a position repaints that holder with the invite
 * at the same index. Repaint swaps in a new list and asks the scroll to redraw and clear.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Social;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.InvitesTab
{
	internal class InvitesScrollAdapter : ScrollAdapter<SocialPlayerInfo, ElementCategory>
	{
		public override int ItemCount => _itemCount;
		protected override ElementCategory[] AllElementCategories => _categories;

		private int _itemCount;
		private readonly ElementCategory[] _categories = {
			new ElementCategory("invites_holders", "InvitePrototype")
		};
		
		private List<SocialInviteInfo> _customInvitesData;

		public InvitesScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObject) : base(owner, getObject)
		{
		}

		public void Repaint(List<SocialInviteInfo> invitesData)
		{
			// Keeps a reference to the caller's list, so later edits to it show on the next bind.
			// ItemCount stays at the count taken here until the next Repaint.
			_customInvitesData = invitesData;
			_itemCount = invitesData.Count;

			Notify(BaseScrollNotify.RedrawAndClear, typeof(BaseScrollNotify));
		}

		public override object ElementType(int position)
		{
			return _categories[0];
		}

		public override Type GetHolderType(int position)
		{
			return typeof(InvitesListItem);
		}

		public override void OnBindViewHolder(ViewHolder viewHolder, int position)
		{
			base.OnBindViewHolder(viewHolder, position);

			var viewCasted = viewHolder as InvitesListItem;

			viewCasted.Repaint(_customInvitesData[position]);
		}
	}
}
