/*
 * Fills one scroll row of chest views: the first views get the given data in order, and any views
 * beyond the data are hidden.
 */
using System;
using Zentenex.Modules.InfiniteScroll;
using UI.Views.Lobby.Collections.Holders;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Holders {
	public class DonateChestRowHolder : ViewHolder {

		[SerializeField]
		private ChestView[] _items;

		public void SetData(ChestViewModel[] itemsData) {
			Int32 i;

			// Data past the number of views is dropped.
			for (i = 0; i < Math.Min(_items.Length, itemsData.Length); i++) {
				_items[i].SetData(itemsData[i]);
			}

			for (; i < _items.Length; i++) {
				_items[i].Hide();
			}
		}
	}
}
