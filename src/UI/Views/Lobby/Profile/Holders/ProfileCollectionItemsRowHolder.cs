/*
 * One row of a profile collection grid. It fills the row's item slots from the shared item list at
 * this row's position, hides the unused slots, and centres the used slots horizontally with a
 * fixed gap between them.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Collections;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;

namespace UI.Views.Lobby.Profile.Holders
{
    public class ProfileCollectionItemsRowHolder : ViewHolder
    {
        [SerializeField]
        private ProfileItem[] _items;
        [SerializeField]
        private float _space = 75;

        /// <summary>
        /// offset is the number of items per row, and startIndex is multiplied by it to get the
        /// first list index. For example, with offset 4, row 2 and 10 items, slots 0 and 1 get
        /// items 8 and 9, the row is laid out for 2 items, and the remaining slots are hidden.
        /// </summary>
        public void SetData(bool canSelect, List<CollectionItem> items, int offset, int startIndex, Action unselectAll)
        {
            startIndex *= offset;

            int i = 0;
            int end = Math.Min(offset, _items.Length);
            for (; i < end; ++i)
            {
                int index = startIndex + i;

                if(index >= items.Count)
                {
                    break;
                }

                _items[i].SetValue(canSelect, items[index], unselectAll);
            }

            Resize(i);

            for (; i < _items.Length; ++i)
            {
                _items[i].Hide();
            }
        }

        /// <summary>
        /// The first count children of the row are positioned as item slots in order, and every
        /// slot is assumed to have the width of the first child.
        /// </summary>
        private void Resize(int count)
        {
            RectTransform rect = rectTransform;
            RectTransform childProfileItemRect = (RectTransform)rect.GetChild(0);
            float itemWidth = childProfileItemRect.rect.width;

            // For example, with _space 75, an item width of 100 and count 2, the total width is
            // 275. The first centre is -137.5 + 50 = -87.5 and the second is 87.5, so the row is
            // centred on x = 0.
            float maxWidth = _space * (count - 1) + itemWidth * count;

            float startX = -maxWidth / 2f + itemWidth / 2f;

            for (int i = 0; i < count; ++i)
            {
                RectTransform rt = (RectTransform)rect.GetChild(i);
                rt.anchoredPosition = new Vector2(startX, rt.anchoredPosition.y);
                startX += _space;
                startX += itemWidth;
            }
        }

        public void UnselectItems()
        {
            foreach (var collectionItem in _items)
            {
                collectionItem.ChangeItemSelection(false);
            }
        }
    }
}
