/*
 * Supplies the chats tab's infinite scroll with one ChatsListItem per entry of the list that
 * ChatsList builds. Every row uses the single "chats_holders"/"ChatPrototype" element category.
 * When a position is bound, its entry and the shared click callback go to that row's Repaint.
 */
using System;
using Assets.Multiplayer.Social;
using System.Collections.Generic;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.ChatsTab
{
	internal class ChatsScrollAdapter : ScrollAdapter<ChatsListItemData, ElementCategory>
	{
		public override int ItemCount => _itemCount;
		protected override ElementCategory[] AllElementCategories => _categories;

		private int _itemCount;
		private readonly ElementCategory[] _categories = {
			new ElementCategory("chats_holders", "ChatPrototype")
		};

		private List<ChatsListItemData> _chatsData;
		private Action<SocialPlayerInfo> _onItemClick;

		public ChatsScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObject) : base(owner, getObject)
		{
		}

		/// <summary>
		/// Keeps a reference to the caller's list, so the next redraw shows its current content.
		/// </summary>
		public void Repaint(List<ChatsListItemData> chatsData, Action<SocialPlayerInfo> onItemClick)
		{
			_chatsData = chatsData;
			_onItemClick = onItemClick;
			// ItemCount is fixed here, so changes to the list are counted again only at the next
			// Repaint.
			_itemCount = chatsData.Count;

			Notify(BaseScrollNotify.RedrawAndClear, typeof(BaseScrollNotify));
		}

		public override object ElementType(int position)
		{
			// There is only one row kind, so the position is not used.
			return _categories[0];
		}

		public override Type GetHolderType(int position)
		{
			return typeof(ChatsListItem);
		}

		public override void OnBindViewHolder(ViewHolder viewHolder, int position)
		{
			base.OnBindViewHolder(viewHolder, position);

			var item = (ChatsListItem)viewHolder;
			item.Repaint(_chatsData[position], _onItemClick);
		}

		public override object GetValue(int position)
		{
			return _chatsData[position];
		}
	}
}
