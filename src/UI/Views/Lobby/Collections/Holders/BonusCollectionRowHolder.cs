/*
 * Fills the reward slots from the start of the array, spaces the used ones evenly across their
 * parent and hides the rest.
 */
using System;
using Assets.Scripts.Collections;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;

namespace UI.Views.Lobby.Collections.Holders
{
    public class BonusCollectionRowHolder : ViewHolder
    {
        [SerializeField]
        private BonusItemView[] _items;

        public void SetData(CollectionItem[] itemsData)
        {
            int i = 0;
            for (i = 0; i < Math.Min(_items.Length, itemsData.Length); i++)
            {
                _items[i].SetData(itemsData[i]);
            }
            Resize(i);
            for (; i < _items.Length; i++)
            {
                _items[i].Hide();
            }
        }

        private void Resize(int count)
        {
            var rect = _items[0].transform.parent as RectTransform;
            var width = rect.rect.width;
            var halfWidth = width / 2;

            // Slot i sits at fraction (i+1)/(count+1) of the parent width. With width 300 and two
            // rewards, the slots land at x = -50 and x = 50.
            var maxWidth = count + 1f;

            for (int i = 0; i < count; i++)
            {
                var el = _items[i].transform as RectTransform;
                el.anchoredPosition = new Vector2(Mathf.Lerp(-halfWidth, halfWidth, (i + 1) / maxWidth), el.anchoredPosition.y);
            }
        }
    }
}
