/*
 * Flattens a list of user groups into the rows of an infinite scroll list. Row 0 is a progress
 * widget. Each group with players then gets a header row, one row per player and a spacer row, and
 * the spacer after the last group is dropped. CalculateItemCount builds two position-keyed maps
 * that the type, holder and binding lookups read, so it has to run whenever the data changes;
 * Notify does this before passing the notification on. The two-argument constructor does not build
 * the maps, so the count stays at zero until the first Notify.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using Services.Ladder;
using UI.Views.Lobby.Ladder.Holders;
using UnityEngine;

namespace UI.Views.Lobby.Ladder
{
    public class LadderRaitingAdapter : ScrollAdapter<UsersGroup, ElementCategory>
    {
        private const string CategoryHolders = "ladder_raiting_holders";
        
        /// <summary>
        /// Links a row back to its source group. Top is the running sum of PercentOfGroup up to and
        /// including this group. Offset is the player's index within the group and stays -1 for
        /// header rows.
        /// </summary>
        private struct LinkData
        {
            public readonly UsersGroup Group;
            public readonly int Top;
            public readonly int Offset;
            
            public LinkData(UsersGroup group, int top, int offset = -1)
            {
                Group = group;
                Top = top;
                Offset = offset;
            }
        }

        /// <summary>
        /// Maps header positions to 0 and spacer positions to 1; any position other than 0 that is
        /// missing here is a player row. These codes are also used as indices into
        /// _elementCategories, so the first two entries there must keep their order.
        /// </summary>
        private readonly Dictionary<int, int> _types = new Dictionary<int, int>();
        private readonly Dictionary<int, LinkData> _links = new Dictionary<int, LinkData>();

        private readonly ElementCategory[] _elementCategories =
        {
            new ElementCategory(CategoryHolders, "GroupHolder"),
            new ElementCategory(CategoryHolders, "Space"),
            new ElementCategory(CategoryHolders, "UserItem"),
            new ElementCategory(CategoryHolders, "ProgressWigget"),
        };

        private int _elementCount;

        public LadderRaitingAdapter
        (
            [NotNull] InfiniteScrollRect owner,
            [NotNull] Func<ElementCategory, GameObject> getObject
        ) : base(owner, getObject)
        {
        }

        public LadderRaitingAdapter
        (
            InfiniteScrollRect owner,
            [NotNull] Func<ElementCategory, GameObject> getObvjetc,
            [NotNull] ICollection<UsersGroup> data
        ) : base(owner, getObvjetc, data)
        {
            CalculateItemCount();
        }

        /// <summary>
        /// Only header rows carry a value; every other row yields null.
        /// </summary>
        public override object GetValue(int position)
        {
            var type = GetHolderType(position);
            
            if (type == typeof(GroupHolder))
            {
                return _links[position].Group;
            }

            return null;
        }

        private void CalculateItemCount()
        {
            _types.Clear();
            _links.Clear();

            // Starts at 1 because row 0 is reserved for the progress widget.
            _elementCount = 1;
            int lastIndex = 0;

            for (int i = 0; i < DataSet.Count; i++)
            {
                var group = DataSet[i];

                // A group without players gets no rows and adds nothing to the running percentage.
                if(group.Players.Length == 0) continue;
                
                _types.Add(_elementCount, 0);

                lastIndex += group.PercentOfGroup;
    
                _links[_elementCount] = new LinkData(group, lastIndex);

                _elementCount++;
                
                // Example: starting at row 1, a group with 2 players and PercentOfGroup 10 puts
                // its header at row 1 with top 10. Its players go to rows 2 and 3 with offsets 0
                // and 1, and its spacer to row 4. The next group then starts at row 5.
                for (int j = _elementCount, length = _elementCount + group.Players.Length; j < length; j++)
                {
                    _links[j] = new LinkData(group, lastIndex, j - _elementCount);
                }
                
                _elementCount += group.Players.Length + 1;
                
                _types.Add(_elementCount - 1, 1);
            }

            // If no group had players, only the widget row exists and there is no trailing spacer
            // to remove.
            if (_elementCount < 2) return;

            // Drops the spacer after the last group. With groups of 2 and 1 players the count
            // reaches 8 with a spacer at row 7; that spacer is removed, leaving 7 rows.
            _types.Remove(_elementCount - 1);
            _elementCount--;
        }

        public override int ItemCount
        {
            get { return _elementCount; }
        }

        protected override ElementCategory[] AllElementCategories
        {
            get { return _elementCategories; }
        }

        public override object ElementType(int position)
        {
            if (position == 0)
            {
                return _elementCategories[3];
            }
                   
            if (!_types.ContainsKey(position))
            {
                return _elementCategories[2];
            }

            return _elementCategories[_types[position]];
        }

        public override Type GetHolderType(int position)
        {
            if (position == 0)
            {
                return typeof(Assets.Scripts.UI.Views.Lobby.Ladder.LadderPositionWigget);
            }
                   
            if (!_types.ContainsKey(position))
            {
                return typeof(UserHolder);
            }

            switch (_types[position])
            {
                case 0: 
                    return typeof(GroupHolder);
                case 1:
                    return typeof(SpaceHolder);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The widget at row 0 and the spacers get only the base binding. Headers receive their
        /// group and its cumulative top, and players receive their group and their index in it.
        /// </summary>
        public override void OnBindViewHolder(Zentenex.Modules.InfiniteScroll.ViewHolder viewHolder, int position)
        {
            base.OnBindViewHolder(viewHolder, position);

            var type = GetHolderType(position);
            if (type == typeof(GroupHolder))
            {
                var data = _links[position];
                var holder = (GroupHolder) viewHolder;
                holder.SetData(data.Group, data.Top);
            }
            else if(type == typeof(UserHolder))
            {
                var data = _links[position];
                var holder = (UserHolder) viewHolder;
                holder.SetData(data.Group, data.Offset);
            }
        }

        public override void Notify(Enum notifyCommand, Type type = null)
        {
            // The row layout is rebuilt first so that the base notification sees the new item
            // count.
            CalculateItemCount();
            base.Notify(notifyCommand, type);
        }
    }
}
