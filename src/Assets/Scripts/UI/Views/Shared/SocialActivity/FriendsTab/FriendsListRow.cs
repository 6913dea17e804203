/*
 * Draws one row of friend cells in the scrolling friends list: the row's friends are painted into
 * the leading cells in order and the remaining cells are hidden.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Social;
using Assets.Scripts.Logs;
using Assets.Scripts.UI.Views.Shared.SocialActivity.Messages;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
    internal class FriendsListRow : ViewHolder
    {
        public const int RowItemsCount = 3;

        [SerializeField]
        private List<FriendsListItem> _items;

        public int ItemsCount
        {
            get { return _items.Count; }
        }

        public virtual void Repaint(List<SocialPlayerInfo> data, ChatBlock chatBlock, Action<SocialPlayerInfo> onItemClickAction)
        {
            int availableSlotsCount = _items.Count;

            // Logged when the row gets more friends than cells or has no cells at all. Painting
            // still goes ahead with what fits.
            if (data.Count > availableSlotsCount || availableSlotsCount < 1)
            {
                RemoteLogger.Instance.LogMessage("social_friends_list_row", "Repaint: available slots in a row count is less then data list count.");
                Debug.LogError("Available slots in a row count is less then data list count");
            }

            int friendsCount = Mathf.Min(availableSlotsCount, data.Count);

            for (int i = 0, j = 0; i < friendsCount; i++, j++)
            {
                _items[i].Repaint(data[j], chatBlock, onItemClickAction);
            }

            // Example: 3 cells and 2 friends paint cells 0 and 1 and hide cell 2. With more
            // friends than cells, this loop does nothing.
            for (int i = data.Count; i < availableSlotsCount; i++)
            {
                _items[i].Hide();
            }
        }
    }
}
