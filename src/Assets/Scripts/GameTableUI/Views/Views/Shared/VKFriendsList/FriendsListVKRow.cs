/*
 * Fills one scroll row with up to its fixed number of friend cells. Each profile goes to the cell
 * with the same index and is shown and repainted. Cells with no profile are hidden.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Assets.Scripts.Services;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.VKFriendsList
{
    internal class FriendsListVKRow : ViewHolder
    {
        /// <summary>
        /// The adapter uses this to split the friend list into rows, so it must match the number of
        /// cells placed in the row.
        /// </summary>
        public const int RowItemsCount = 3;

        [SerializeField] private List<FriendsListVKItem> _items;

        public void Repaint([NotNull] List<UnityEngine.SocialPlatforms.IUserProfile> data)
        {
            if (data.Count > _items.Count)
            {
                // Profiles beyond the available cells are logged and dropped; only the first
                // _items.Count are drawn.
                FullLogs.LogError("FriendsListVKRow_error", $"Repaint: available slots in a row count is less then data list count.");
            }

            var maxIndex = Mathf.Min(_items.Count, data.Count);
            for (int index = 0; index < maxIndex; index++)
            {
                _items[index].Show();
                _items[index].Repaint(data[index]);
            }

            // Example: 3 cells and 2 profiles show cells 0 and 1 and hide cell 2; with more
            // profiles than cells the loop does not run.
            for (int i = data.Count; i < _items.Count; i++)
            {
                _items[i].Hide();
            }
        }
    }
}
