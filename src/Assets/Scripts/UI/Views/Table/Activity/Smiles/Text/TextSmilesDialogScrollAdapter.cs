/*
 * Fits the text smile list to the infinite scroll by packing two models into each row. All rows
 * use the single TextHolder prefab category and the TextSmileHolder type. Each row is bound to the
 * data starting at position * 2. At pool init, holders already under the scroll content are put
 * into the pool.
 */
using System;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles.Text
{
	public class TextSmilesDialogScrollAdapter : ScrollAdapter<TextMessageModel, ElementCategory>
	{
		private ElementCategory[] _allElementCategories;

		public TextSmilesDialogScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObject)
			: base(owner, getObject)
		{
		}

		/// <summary>
		/// The array is built on first read and then cached.
		/// </summary>
		protected override ElementCategory[] AllElementCategories =>
			_allElementCategories ?? (_allElementCategories = new[]
			{
				new ElementCategory("table_smiles_holders", "TextHolder")
			});

		/// <summary>
		/// Example: 5 models give ceil(2.5) = 3 rows; the last row shows one model and hides its
		/// second slot.
		/// </summary>
		public override int ItemCount => Mathf.CeilToInt(base.ItemCount / 2f);

		public override object ElementType(int position)
		{
			return AllElementCategories[0];
		}

		public override Type GetHolderType(int position)
		{
			return typeof(TextSmileHolder);
		}

		public override void OnBindViewHolder(ViewHolder viewHolder, int position)
		{
			base.OnBindViewHolder(viewHolder, position);
			((TextSmileHolder)viewHolder).Bind(position * 2, 2, DataSet);
		}

		public override void TryInitPool(IPool<object, ViewHolder> poolElements)
		{
			var container = poolElements.GetContainer(AllElementCategories[0]);
			var holders = Owner.Content.RectTransform.GetComponentsInChildren<TextSmileHolder>();
			foreach (var holder in holders)
			{
				container.Put(holder);
			}
		}
	}
}
