/*
 * Fills a row of item views from a slice of a collection's items, centers the views in use and
 * hides the rest.
 */
using System;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Assets.Scripts.Collections;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders;
using UnityEngine;

namespace UI.Views.Lobby.Collections.Holders
{
    public class CollectionRowHolder : ViewHolder
    {
        [SerializeField]
        private CollectionItemView[] _items;
        [SerializeField]
        private float _space = 45;

        /// <summary>
        /// Deactivating the row also hides every item view, which switches off its grayscale
        /// effects.
        /// </summary>
        internal override void SetActive(bool value)
        {
            base.SetActive(value);
            if (_items is not null && !value)
                for (int i = 0; i < _items.Length; i++)
                {
                    _items[i].Hide();
                }
        }

        /// <summary>
        /// Fills views from itemsData starting at startOffset, at most offset items and no more
        /// than the row has views. For example, 7 items with startOffset 6 fill one view, and the
        /// other views are hidden.
        /// </summary>
        public void SetData(string collectionParent, CollectionItem[] itemsData, int startOffset, int offset,bool isReward =false)
        {
            int count = 0;

            offset = Math.Min(offset, _items.Length);
            for (; startOffset < itemsData.Length && count < offset; startOffset++, count++)
                _items[count].SetData(collectionParent, itemsData[startOffset], isReward);
            Resize(count);

            for (; count < _items.Length; count++)
                _items[count].Hide();
        }

        /// <summary>
        /// Centers count views around x = 0, using the first view's width for all of them. With
        /// width 200, _space 45 and 3 views, the total is 690 and the positions are -245, 0 and
        /// 245. A single view sits at 0.
        /// </summary>
        private void Resize(int count)
        {
            var trs = (RectTransform)_items[0].transform;
            float size = trs.rect.width;
            float totalSize = _space * (count - 1) + size * count;
            float start = -totalSize / 2 + size / 2;
            for (int i = 0; i < count; i++)
            {
                var item = (RectTransform)_items[i].transform;
                item.anchoredPosition = new Vector2(start, item.anchoredPosition.y);
                item.ForceUpdateRectTransforms();
                start += _space;
                start += size;
            }
        }
    }
}
