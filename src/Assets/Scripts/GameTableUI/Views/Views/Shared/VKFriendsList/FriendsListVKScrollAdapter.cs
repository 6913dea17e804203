/*
 * Feeds the friend list to an infinite scroll as rows of FriendsListVKRow.RowItemsCount profiles.
 * Repaint copies the profiles, works out how many rows they fill and tells the scroll to redraw.
 * The scroll then calls OnBindViewHolder once for each visible row position, and that call hands
 * the row its slice of the list. Every position uses the same single element category and holder
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Assets.Scripts.Services;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.VKFriendsList
{
    using UserData = com.calroRix.VkUnityPlugin.VKUser;

    internal class FriendsListVKScrollAdapter : ScrollAdapter<UserData, ElementCategory>
    {
        /// <summary>
        /// Number of rows, not profiles; set only by Repaint.
        /// </summary>
        private int _itemCount;
        /// <summary>
        /// Copy of the last repainted profiles, which OnBindViewHolder slices; it stays null until
        /// the first successful Repaint.
        /// </summary>
        private List<IUserProfile> _data;

        private ElementCategory[] _categories = new[]
        {
            new ElementCategory("friend_vk_holders", "FriendsListVKRow"),
        };

        public FriendsListVKScrollAdapter([NotNull] InfiniteScrollRect owner,
                                          [NotNull] Func<ElementCategory, GameObject> getObject)
                                            : base(owner, getObject)
        {
        }

        public override int ItemCount => _itemCount;

        protected override ElementCategory[] AllElementCategories { get { return _categories; } }

        public void Repaint(IUserProfile[] data)
        {
            if (data == null)
            {
                FullLogs.LogError("FriendsListVKScrollAdapter_repaint_error", "data == null");
                // A null array is logged and leaves the previous data and row count unchanged.
                return;
            }
            _data = data.ToList();
            // Rounds up so a partial last row is kept: 7 profiles give 7/3 = 2.33, so 3 rows; 0
            // profiles give 0 rows.
            _itemCount = Mathf.CeilToInt(_data.Count / (float)FriendsListVKRow.RowItemsCount);
            Notify((Enum)BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
        }

        /// <summary>
        /// Every position maps to the one category, so every row is built from the same prefab.
        /// </summary>
        public override object ElementType(int position)
        {
            return _categories[0];
        }

        public override Type GetHolderType(int position)
        {
            return typeof(FriendsListVKRow);
        }

        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            base.OnBindViewHolder(viewHolder, position);
            // The cast holds because GetHolderType returns FriendsListVKRow for every position.
            var viewModelsRow = (FriendsListVKRow)viewHolder;

            var index = position * FriendsListVKRow.RowItemsCount;
            // Example with 7 profiles: position 2 starts at index 6 and takes min(7 - 6, 3) = 1
            // profile, so the last row shows one cell.
            var length = Mathf.Min(_data.Count - index, FriendsListVKRow.RowItemsCount);
            viewModelsRow.Repaint(_data.GetRange(index, length));
        }
    }
}
