/*
 * Dialog that lists text smiles in an infinite scroll, filtered by tab. On the first LoadData it
 * creates the adapter and restores the saved tab by matching toggle names, falling back to the
 * first toggle. OnChangeFilter saves the filter, refills the adapter data, and redraws.
 * MessageSelected is subscribed on load and removed on Hide and on destroy, and a text smile
 * selection closes the dialog while it is active.
 */
using System;
using System.Collections;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.Table.Activity.Smailes;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Table.Activity.SmaileActivity;
using UnityEngine;
using UINavigator.Core;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles.Text
{
	public class TextSmilesDialog : BaseUIView
	{
		private TextSmilesDialogScrollAdapter _adapter;

		[SerializeField] private InfiniteScrollRect _scroll;
		[SerializeField] private AdvancedToggle[] _toggls;
		
		[NonSerialized] private string _categoryFilter;
		public static class ReservedTags
		{
			public const string ALL = "ALL";
			public const string LAST_USED = "LAST_USED";
		}

		public void OnChangeFilter(string filter)
		{
			// Ignores a repeat of the current filter; on the first call _categoryFilter is null.
			if (_categoryFilter != null && _categoryFilter.Equals(filter))
			{
				return;
			}

			ClientOnlySaver.Instance.SmartHashtable.SetString("LastTextSmilesTab", filter);
			var data = _adapter.GetData();
			data.Clear();
			// A filter other than the two reserved tags leaves the list empty.
			switch (filter)
			{
				case ReservedTags.ALL:
					data.AddRange(CollectionsFacade.GetAvailableItems<TextMessageModel>());
					break;

				case ReservedTags.LAST_USED:
					data.AddRange(SmilesHistory.GetTextSmilesHistory());
					break;
			}
			
			_adapter.Notify(BaseScrollNotify.Redraw);
			_scroll.Normalize = 0;
			_categoryFilter = filter;
		}
		protected override IEnumerator LoadData()
		{
			MessageSystem.MessageSelected += OnMessageSelected;
			if (_adapter == null)
			{
				_adapter = new TextSmilesDialogScrollAdapter(_scroll, ResourcesSystem.GetPrefab);
				_scroll.SetAdapter(_adapter);
				var tag = ClientOnlySaver.Instance.SmartHashtable.GetString("LastTextSmilesTab", ReservedTags.ALL);

				bool found = false;
				foreach (var advancedToggle in _toggls)
				{
					if (advancedToggle.name == tag)
					{
						advancedToggle.isOn = found = true;
						break;
					}
				}
				
				// Falls back to the first toggle when no toggle name matches the saved tab.
				if (!found && _toggls.Length > 0)
				{
					_toggls[0].isOn = true;
				}
			}
			return base.LoadData();
		}

		public override IEnumerator Hide()
		{
			MessageSystem.MessageSelected -= OnMessageSelected;
			return base.Hide();
		}

		private void OnDestroy()
		{
			// Also unsubscribes here in case Hide never ran; removing a handler that is not
			// attached has no effect.
			MessageSystem.MessageSelected -= OnMessageSelected;
		}

		private void OnMessageSelected(IMessageModel smileModel)
		{
			// Only text smiles close the dialog, and only while this view is active in the
			// navigator.
			if (smileModel.Type == TypeMessage.TextSmilie && NavigationController.Instance.IsViewActive(MapName))
			{
				CloseDialog();
			}
		}
		public void CloseDialog()
		{
			Close();
		}
	}
}
