/*
 * Feeds the infinite scroll with a header row at position 0 and one friend row for each later
 * position, so position p above 0 maps to _friends[p - 1]. ElementType, GetHolderType, GetValue
 * and OnBindViewHolder all follow this split, and the holder casts depend on it. Repaint swaps in
 * the new data and asks the scroll to redraw and clear.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Social;
using Assets.Scripts.GameTableUI.Views.Views.Shared.FriendsListGameUI;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI
{
    /// <summary>
    /// The invite list: a header with the invite-all button, then one row per friend who can be
    /// invited.
    /// </summary>
    internal class InviteToTableScrollAdapter : ScrollAdapter<SocialPlayerInfo, ElementCategory>
    {
        /// <summary>
        /// Both prefabs come from the same resource group; index 0 is the header and index 1 the
        /// friend row.
        /// </summary>
        private readonly ElementCategory[] _categories =
        {
            new ElementCategory("friends_table_holders", "FriendsBlockTableHeader"),
            new ElementCategory("friends_table_holders", "InviteToTableFriendHolder")
        };

        /// <summary>
        /// Repaint replaces this reference with the caller's list rather than copying it.
        /// </summary>
        private List<SocialPlayerInfo> _friends = new List<SocialPlayerInfo>();
        private string _blockName;

        public InviteToTableScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObject) : base(owner, getObject)
        {
        }

        /// <summary>
        /// The header row comes first, so there is one row more than friends.
        /// </summary>
        public override int ItemCount => _friends.Count + 1;

        protected override ElementCategory[] AllElementCategories => _categories;

        public void Repaint(string blockName, List<SocialPlayerInfo> friends)
        {
            _blockName = blockName;
            _friends = friends;
            Notify(BaseScrollNotify.RedrawAndClear, typeof(BaseScrollNotify));
        }

        public override object ElementType(int position)
        {
            // With two friends, positions 0, 1 and 2 give header, friend and friend.
            return position == 0 ? _categories[0] : _categories[1];
        }

        public override Type GetHolderType(int position)
        {
            return position == 0 ? typeof(FriendsBlockTableHeader) : typeof(InviteToTableFriendHolder);
        }

        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            base.OnBindViewHolder(viewHolder, position);

            // The header gets the block name and whether any friend follows it.
            if (position == 0)
            {
                ((FriendsBlockTableHeader)viewHolder).Repaint(_blockName, _friends.Count > 0);
                return;
            }

            // Position 1 is the first friend. The invite status is read from the social model at
            // bind time, so each rebind shows the current state.
            var friend = _friends[position - 1];
            ((InviteToTableFriendHolder)viewHolder).Repaint(friend, SocialModel.Instance.GetInviteToTableStatus(friend.PlayerId));
        }

        public override object GetValue(int position)
        {
            // The header row carries no data, so it returns null.
            return position == 0 ? null : _friends[position - 1];
        }
    }
}
