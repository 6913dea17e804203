/*
 * Shows a smile picker with a grid of animated smiles and a list of text smiles. LoadData groups
 * the animated smiles by Skin and applies the ALL filter. It then fills pooled text smile views
 * and adds one tab toggle per category not already present under the tag container. SelectFilter
 * stores the filter and rebuilds the grid from pooled SmilePreview views, disabling any left over.
 * Either kind of smile is sent through MessageSystem, and the view closes only when the send
 * succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.Table.Activity.Smailes;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Helper;
using PrefabsManager = Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Lobby.Collections.Holders.Preview;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles
{
	public class SmilesActivity : BaseUIView
	{
		#region Public variables

		public Transform ContentGraphicsSmilies;
		public Transform ContentTextSmilies;
		public Transform ContentTagsSmilies;
		[SerializeField] private GridLayoutGroup _gridLayout;

		#endregion ~Public variables

		#region Private variables

		private List<SmilePreview> _animationSmiliesViews;
		private List<TextSmileView> _textSmileViews;
		/// <summary>
		/// Animated smiles keyed by Skin, rebuilt on every LoadData.
		/// </summary>
		private Dictionary<string, List<AnimateSmileModel>> _smileModels;
		private GameObject _baseAnimationSmilies;
		private GameObject _baseTextSmilies;
		private GameObject _baseTagSmilies;

		/// <summary>
		/// Unknown values, including the empty default, make the grid show no smiles.
		/// </summary>
		[SerializeField] private string _categoryFilter = string.Empty;
		#endregion ~Private variables

		#region Static

		public static class ReservedTags
		{
			public const string ALL = "ALL";
			public const string NONE = "NONE";
			public const string LAST_USED = "LAST_USED";
		}

		#endregion

		#region AttributeActions

		/// <summary>
		/// Bound to the "AllSmilesFilter" toggle. Only the switch-on event applies the filter, so
		/// switching another tab on does not trigger it twice.
		/// </summary>
		[BindAction(typeof(Toggle), typeof(UnityAction<bool>), "AllSmilesFilter", nameof(Toggle.onValueChanged),
			"", true)]
		public void SelectAllSmiles([UsedImplicitly] bool value)
		{
			if (value)
				SelectFilter(SmilesActivity.ReservedTags.ALL);
		}

		[BindAction(typeof(Toggle), typeof(UnityAction<bool>), "LastSmilesFilter", nameof(Toggle.onValueChanged),
			"", true)]
		public void SelectLastSmiles([UsedImplicitly] bool value)
		{
			if (value)
				SelectFilter(SmilesActivity.ReservedTags.LAST_USED);
		}
		#endregion ~AttribureActions

		public void CloseDialog()
		{
			Close();
		}

		#region Overrides of MonoBehaviour

		/// <summary>
		/// Prefabs are fetched once and kept for later enables.
		/// </summary>
		private void OnEnable()
		{
			if (_baseAnimationSmilies == null)
				_baseAnimationSmilies = ResourcesSystem.GetPrefab(new ElementCategory("collections_item_preview", "smile"));
			if (_baseTextSmilies == null)
				_baseTextSmilies = ResourcesSystem.GetPrefab(new ElementCategory("SmaileActivityViews", "TextSmiliesView"));
			if (_baseTagSmilies == null)
				_baseTagSmilies = ResourcesSystem.GetPrefab(new ElementCategory("SmaileActivityViews", "TagSmilies"));
		}
		
		#endregion

		#region BinarData

		protected override IEnumerator LoadData()
		{
			LoadData(GetAllAnimateSmilesByCategory(), CollectionsFacade.GetAvailableItems<TextMessageModel>());
			return base.LoadData();
		}
		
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
		
		private void LoadData(Dictionary<string, List<AnimateSmileModel>> animateSmilies, TextMessageModel[] textSmile)
		{
			_smileModels = animateSmilies;
			_animationSmiliesViews = _animationSmiliesViews ?? new List<SmilePreview>();
			SelectFilter(SmilesActivity.ReservedTags.ALL);

			//Заполняем табы для взаимодействий
			var index = 0;
			// Index counts the pooled views in use. Views past it are disabled after the loop.
			_textSmileViews = _textSmileViews ?? new List<TextSmileView>();

			for (int i = 0; i < textSmile.Length; i++)
			{
				var model = textSmile[i];
				// Unavailable text smiles get no view.
				if (model.IsAvailable == false)
					continue;

				var spawnGO = PoolHelper.GetNextElement(_textSmileViews, _baseTextSmilies, ref index, ContentTextSmilies);
				spawnGO.SetData(model, -1f , null, SendSmile);
				spawnGO.SetActive(true);
			}

			PoolHelper.DisabeNotUsePool(_textSmileViews, ref index);

			var contentResize = GetComponentInChildren<ContentSize>();
			if (contentResize != null)
				contentResize.Resize();

			//Создаем табы фильтров для всех категорий доступных из коллекций
			var contentNames = GetContentNames(ContentTagsSmilies);
			var imageCategory = (PrefabsManager.SpriteCategory) ResourcesSystem.GetCategory("smiles_category_preview");
			var toggleGroup = ContentTagsSmilies.GetComponent<ToggleGroup>();
			foreach (var tag in _smileModels.Keys.ToArray())
			{
				// Tags become "<tag>Filter" names. Tabs already under the container are skipped,
				// so reloading adds no duplicate toggles.
				var filterName = tag + "Filter";
				if (contentNames.Contains(filterName))
				{
					continue;
				}

				var filterGo = Instantiate(_baseTagSmilies, ContentTagsSmilies, false);
				filterGo.name = filterName;

				var filterTag = filterGo.GetComponent<Toggle>();
				// The foreach variable is fresh per iteration, so each listener selects its own
				// tag.
				filterTag.onValueChanged.AddListener(isCheck =>
				{
					if (isCheck) SelectFilter(tag);
				});
				filterTag.group = toggleGroup;

				if (imageCategory.Dictionary.TryGetValue(tag, out var icon))
				{
					filterGo.FindChildDeep("Icon").GetComponent<Image>().sprite = icon;
				}
			}
		}

		#endregion

		private static HashSet<string> GetContentNames(Transform root)
		{
			var result = new HashSet<string>();

			for (var i = 0; i < root.childCount; ++i)
			{
				result.Add(root.GetChild(i).name);
			}

			return result;
		}

		/// <summary>
		/// A failed send keeps the picker open.
		/// </summary>
		private void SendSmile<TSmileModel>(TSmileModel smile) where TSmileModel : IMessageModel
		{
			if (MessageSystem.TryToSendSmile(smile))
			{
				Close();
			}
		}
		
		private void UpdateAnimateSmilesFilter()
		{
			var list = new List<AnimateSmileModel>();

			switch (_categoryFilter)
			{
				case ReservedTags.ALL:
					foreach (var li in _smileModels.Values)
					{
						list.AddRange(li);
					}

					break;

				case ReservedTags.LAST_USED:
					list.AddRange(SmilesHistory.GetAnimateSmilesHistory());

					break;

				default:
					if (_smileModels.ContainsKey(_categoryFilter))
					{
						list.AddRange(_smileModels[_categoryFilter]);
					}

					break;
			}

			// GetNextCustomElement advances index past the element it returns. That is why the
			// model is read at index - 1 and why the loop ends.
			var index = 0;
			while (index < list.Count)
			{
				var spawnGO = PoolHelper.GetNextCustomElement(_animationSmiliesViews,
					() => Instantiate(_baseAnimationSmilies).GetComponent<SmilePreview>(), ref index, ContentGraphicsSmilies);

				// Each preview is sized to the grid cell so instantiated prefabs match the layout.
				var rt = (RectTransform) spawnGO.transform;
				rt.sizeDelta = _gridLayout.cellSize;

				var model = list[index - 1];
				spawnGO.SetData(model);

				// The model is a per-iteration local, so each click sends its own smile even when
				// the view is reused later.
				spawnGO.SetClickAction(() =>
				{
					SendSmile(model);
				});
			}

			// Disables pooled previews beyond those used, e.g. after switching from ALL to a
			// smaller category.
			PoolHelper.DisabeNotUsePool(_animationSmiliesViews, ref index);
			
			// Forces the content rect to recalculate after views were enabled or disabled.
			if (ContentGraphicsSmilies as RectTransform != null)
				(ContentGraphicsSmilies as RectTransform).ForceUpdateRectTransforms();
		}

		/// <summary>
		/// Always rebuilds, even when the filter is unchanged.
		/// </summary>
		public void SelectFilter(string filter)
		{
			_categoryFilter = filter;

			UpdateAnimateSmilesFilter();
		}

	}
}
