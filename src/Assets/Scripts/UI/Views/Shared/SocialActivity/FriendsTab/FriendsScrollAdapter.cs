/*
 * Maps the friends list, grouped under headers, onto a flat list of scroll positions and binds
 * each position to its holder. Repaint stores the grouped data, counts friends and positions, then
 * asks the scroll to redraw. ElementType, GetHolderType, GetValue and OnBindViewHolder then follow
 * one layout. Header positions are the dictionary keys. Position 1 is the special first row and
 * the last position is the VK friends holder. Every other position is a regular row of three.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.Views.Shared.SocialActivity.Messages;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using Assets.Scripts.GameTableUI.Views.Views.Shared.SocialActivityScripts.FriendsTab;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
    internal class FriendsScrollAdapter : ScrollAdapter<SocialPlayerInfo, ElementCategory>
    {
        private int _itemCount;
        private ChatBlock _chatBlock;
        private Action<SocialPlayerInfo> _onItemClickAction;
        private bool _haveEnterCode;
        private bool _wasSearch;
        private int _friendsCount;

        private ElementCategory[] _categories = new[] {new ElementCategory("friend_holders", "FriendsListRow"),new ElementCategory("friend_holders", "FriendsBlockHeader"),
                                                       new ElementCategory("friend_holders", "FriendsListRowSpecial"), new ElementCategory("friend_holders", "FriendsListVKHolder"),
                                                       new ElementCategory("friend_holders", "NoFriendsHolder")};
        /// <summary>
        /// Keyed by the scroll position of each header. Each value holds the header title and that
        /// group's friends.
        /// </summary>
        private Dictionary<int, FriendsListHeaderData> _dataByHeaders = new Dictionary<int, FriendsListHeaderData>();
        private IUserProfile[] _vkFriendsData = new IUserProfile[0];

        public override int ItemCount
        {
            get { return _itemCount; }
        }

        protected override ElementCategory[] AllElementCategories
        {
            get { return _categories; }
        }

        public FriendsScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObject) : base(owner, getObject)
        {
        }

        public void Repaint(Dictionary<int, FriendsListHeaderData> dataByHeaders, IUserProfile[] vkFriendsData, bool wasSearch, ChatBlock chatBlock, Action<SocialPlayerInfo> onItemClickAction)
        {
            _dataByHeaders = dataByHeaders;
            _vkFriendsData = vkFriendsData;
            _chatBlock = chatBlock;
            _onItemClickAction = onItemClickAction;
            _wasSearch = wasSearch;

            // The assignments above stay in place. With no header map, the item count keeps its
            // previous value and no redraw is requested.
            if (_dataByHeaders == null)
            {
                FullLogs.LogError("FriendsScrollAdapter_repaint_error", "_dataByHeaders == null");
                return;
            }

            _friendsCount = 0;

            foreach (KeyValuePair<int, FriendsListHeaderData> data in _dataByHeaders)
            {
                if (data.Value.Data == null)
                {
                    FullLogs.LogError("FriendsScrollAdapter_repaint_error", "data.Value.Data == null");
                    // A group with null data is skipped in the friend count.
                    continue;
                }
                _friendsCount += data.Value.Data.Count;
            }

            _haveEnterCode = FriendsList.EnterCodeCondition;

            // vkBtnCount is the number of extra cells counted into the grid: one, plus one more
            // when the enter-code cell is shown.
            int headersCount = 1;
            int vkBtnCount = 1;

            if (_haveEnterCode)
            {
                vkBtnCount++;
            }

            // Rows of three for the friends plus the extra cells, plus one position per header,
            // plus one for the VK holder. Example: one header, 5 friends and an enter-code cell
            // give CeilToInt(7/3) = 3, plus 1 plus 1, so 5 positions. These are 0 header, 1
            // special row, 2 and 3 regular rows, and 4 VK holder.
            _itemCount = Mathf.CeilToInt((_friendsCount + vkBtnCount) / (float)FriendsListRow.RowItemsCount) + _dataByHeaders.Count + headersCount;

            Notify(BaseScrollNotify.Redraw);
        }

        public override object ElementType(int position)
        {
            int minCount = 3;

            // A header position becomes the no-friends holder when there are fewer than three
            // positions or no friends.
            if (_dataByHeaders.ContainsKey(position))
            {
                bool haveFriendsWithSearch = _wasSearch && _friendsCount == 0;

                return _itemCount >= minCount && !haveFriendsWithSearch && _friendsCount > 0 ? _categories[1] : _categories[4];
            }

            // Checked after the header test, so a header key at the last position keeps the header
            // category.
            if (position == _itemCount - 1)
            {
                return _categories[3];
            }

            return position == 1 ? _categories[2] : _categories[0];
        }

        public override Type GetHolderType(int position)
        {
            if (_dataByHeaders.ContainsKey(position))
            {
                return typeof(FriendsBlockHeader);
            }

            if (position == _itemCount - 1)
            {
                return typeof(FriendsListVKHolder);
            }

            // Both kinds of friend row report FriendsListItem here.
            return typeof(FriendsListItem);
        }

        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            base.OnBindViewHolder(viewHolder, position);

            if (_dataByHeaders.ContainsKey(position))
            {
                FriendsBlockHeader itemHolder = (FriendsBlockHeader)viewHolder;
                itemHolder.Repaint(GetValue(position).ToString());
            }
            else if (position == 1)
            {
                FriendsListRowSpecial itemHolder = (FriendsListRowSpecial)viewHolder;
                itemHolder.Repaint(GetValue(position) as List<SocialPlayerInfo>, _chatBlock, _onItemClickAction, _haveEnterCode);
            }
            else if (position == _itemCount - 1)
            {
                FriendsListVKHolder itemHolder = (FriendsListVKHolder)viewHolder;
                itemHolder.Repaint(GetValue(position) as IUserProfile[]);
            }
            else
            {
                FriendsListRow itemHolder = (FriendsListRow)viewHolder;
                itemHolder.Repaint(GetValue(position) as List<SocialPlayerInfo>, _chatBlock, _onItemClickAction);
            }
        }

        public override object GetValue(int position)
        {
            if (_dataByHeaders.ContainsKey(position))
            {
                return _dataByHeaders[position].Title;
            }

            int header = 0;

            // Takes the last header key below the position, in dictionary enumeration order, as
            // the group this row belongs to.
            foreach (KeyValuePair<int, FriendsListHeaderData> pair in _dataByHeaders)
            {
                if (pair.Key < position)
                {
                    header = pair.Key;
                }
            }

            List<SocialPlayerInfo> data = _dataByHeaders[header].Data;

            if (position == 1)
            {
                // The special row takes the first friends: one when the enter-code cell is shown,
                // two without it.
                int itemsCount = Mathf.Min(data.Count, _haveEnterCode ? FriendsListRowSpecial.RowItemsCount - 1 : FriendsListRowSpecial.RowItemsCount);
                return data.GetRange(0, itemsCount);
            }

            if (position == _itemCount - 1)
            {
                return _vkFriendsData;
            }

            // Index just past the friends already drawn in the special row and earlier rows. In
            // the 5-friend example with enter code, position 2 gives (2-0-1)*3-1-1 = 1, so friends
            // 1 to 3. Position 3 gives 4, so one friend. Without enter code, position 2 starts at
            // 2.
            int itemIndex = (position - header - 1) * FriendsListRow.RowItemsCount - 1;

            if (_haveEnterCode)
            {
                itemIndex--;
            }

            // The last row of a group can hold fewer than three friends.
            int rangeCount = Mathf.Min(data.Count - itemIndex, FriendsListRow.RowItemsCount);
            return data.GetRange(itemIndex, rangeCount);
        }
    }
}
