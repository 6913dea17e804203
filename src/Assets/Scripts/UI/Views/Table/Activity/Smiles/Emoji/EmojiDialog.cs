/*
 * Shows a dialog of animated smiles in an infinite scroll, filtered by category tabs. Awake groups
 * the available smiles by Skin and creates one tab toggle per group. Those toggles feed
 * OnChangeFilter, which refills the scroll adapter's data list and redraws it. LoadData creates
 * the adapter once, then restores the last saved tab by switching a toggle on. That toggle's
 * listener needs the adapter, so it must already exist. The dialog closes itself when an animated
 * smile is selected elsewhere through MessageSystem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.Smailes;
using Assets.Scripts.UI.Views.Table.Activity.Smiles;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using PrefabsManager = Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Views.Shared;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles.Emoji
{
	public class EmojiDialog : BaseUIView
	{
		#region Members

		/// <summary>
		/// Smiles keyed by Skin, filled once in Awake.
		/// </summary>
		private Dictionary<string, List<AnimateSmileModel>> _models;
		private EmojiDialogScrollAdapter _adapter;
		#endregion
		
		#region SerializeField
		
		[SerializeField] private InfiniteScrollRect _scroll;
		[SerializeField] private Transform _contentTagsSmilies;
		[SerializeField] private ToggleGroup _toggleGroup;
		[SerializeField] private List<Toggle> _filters;

		#endregion

		#region NonSerialised

		/// <summary>
		/// Last filter applied. It is only set after a redraw succeeds, so early returns leave it
		/// unchanged.
		/// </summary>
		[NonSerialized] private string _categoryFilter;

		#endregion

		#region Static

		public static class ReservedTags
		{
			public const string ALL = "ALL";
			public const string NONE = "NONE";
			public const string LAST_USED = "LAST_USED";
		}

		#endregion

		#region Private

		private GameObject _baseTagSmilies;

		#endregion

		protected override void Awake()
		{
			base.Awake();
			if (_filters == null)
				_filters = new List<Toggle>();
			_models = GetAllAnimateSmilesByCategory();
			_baseTagSmilies = ResourcesSystem.GetPrefab(new ElementCategory("SmaileActivityViews", "TagSmilies"));
			// Создаем табы фильтров для всех категорий доступных из коллекций
			var imageCategory = (PrefabsManager.SpriteCategory)ResourcesSystem.GetCategory("smiles_category_preview");
			foreach (var tag in _models.Keys)
			{
				// Iteration-local copy captured by the listener below, so each toggle reports its
				// own tag.
				var tagName = tag;
				var filterGo = Instantiate(_baseTagSmilies, _contentTagsSmilies, false);
				filterGo.name = tagName;

				var filterTag = filterGo.GetComponent<Toggle>();
				// Set off before the listener is attached, so no filter change fires while the
				// tabs are being built.
				filterTag.isOn = false;
				filterTag.onValueChanged.AddListener(isCheck =>
				{
					if (isCheck) OnChangeFilter(tagName);
				});
				filterTag.group = _toggleGroup;
				_filters.Add(filterTag);

				// Tabs without a sprite in the preview category keep the prefab's default icon.
				if (imageCategory.Dictionary.TryGetValue(tag, out var icon))
				{
					filterGo.FindChildDeep("Icon").GetComponent<Image>().sprite = icon;
				}
			}
		}

		public void OnChangeFilter(string filter)
		{
			// Reselecting the active filter does nothing, which avoids a redraw and a scroll
			// reset.
			if (_categoryFilter != null && _categoryFilter.Equals(filter, StringComparison.Ordinal))
			{
				return;
			}

			// Saved before the filter is validated, so an unknown category is still stored as the
			// last tab.
			ClientOnlySaver.Instance.SmartHashtable.SetString("LastEmojiTab", filter);

			// The adapter's own data list is cleared and refilled in place rather than replaced.
			var list = _adapter.GetData();

			switch (filter)
			{
				case ReservedTags.ALL:
					list.Clear();
					foreach (var li in _models.Values)
					{
						list.AddRange(li);
					}

					break;

				case ReservedTags.LAST_USED:
					list.Clear();
					list.AddRange(SmilesHistory.GetAnimateSmilesHistory());

					break;

				default:
					// Unknown categories leave the list and the current filter untouched.
					if (!_models.ContainsKey(filter))
					{
						return;
					}

					list = _adapter.GetData();
					list.Clear();
					list.AddRange(_models[filter]);

					break;
			}
			
			_adapter.Notify(BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
			// Resets the scroll position so a new filter does not open at the previous offset.
			_scroll.Normalize = 0f;
			
			_categoryFilter = filter;
		}

		protected override IEnumerator LoadData()
		{
			// Subscribed on every load and removed in Hide and OnDestroy. Removing a handler that
			// is not attached has no effect, so a double removal is harmless.
			MessageSystem.MessageSelected += OnMessageSelected;
			
			if (_adapter == null)
			{
				_adapter = new EmojiDialogScrollAdapter(_scroll, ResourcesSystem.GetPrefab);
				_scroll.SetAdapter(_adapter);

				// Выбираем предыдущий таб, при первом открытии окна
				var lastEmojiTab = ClientOnlySaver.Instance.SmartHashtable.GetString("LastEmojiTab", "ALL");
				// Toggles are matched by GameObject name, which Awake sets to the tag. If no name
				// matches, the first toggle is switched on instead.
				var valueSetted = false;
				foreach (var toggle in _filters)
				{
					if (toggle.name == lastEmojiTab)
					{
						toggle.isOn = valueSetted = true;
						break;
					}
				}

				if (!valueSetted && _filters.Count > 0)
				{
					_filters[0].isOn = true;
				}
			}
			return base.LoadData();
		}

		public override IEnumerator Hide()
		{
			MessageSystem.MessageSelected -= OnMessageSelected;
			return base.Hide();
		}
		
		void OnDestroy()
		{
			MessageSystem.MessageSelected -= OnMessageSelected;
		}

		void OnMessageSelected(SmaileActivity.IMessageModel smileModel)
		{
			// Only animated smiles close the dialog, and only while this view is the active one in
			// the navigator.
			if (smileModel.Type == SmaileActivity.TypeMessage.AnimateSmile &&
			    NavigationController.Instance.IsViewActive(MapName))
			{
				CloseDialog();
			}
		}

		
		public void CloseDialog()
		{
			Close();
		}

		/// <summary>
		/// Groups available smiles by Skin. For example, skins A, B, A give A with two smiles and B
		/// with one.
		/// </summary>
		private Dictionary<string, List<AnimateSmileModel>> GetAllAnimateSmilesByCategory()
		{
			var resultModels = new Dictionary<string, List<AnimateSmileModel>>();

			var smilies = CollectionsFacade.GetAvailableItems<AnimateSmileModel>();

			foreach (var model in smilies)
			{
				if (resultModels.ContainsKey(model.Skin))
				{
					resultModels[model.Skin].Add(model);
				}
				else
				{
					resultModels[model.Skin] = new List<AnimateSmileModel>(4) {model};
				}
			}

			return resultModels;
		}
	}
}
