/*
 * Feeds the emoji scroll with rows of two smiles each, all drawn by one EmojiCellHolder cell type.
 * Each row index maps to a pair of data indices. Holders already placed under the scroll content
 * are handed to the pool at init so they are reused.
 */
using System;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.PoolManger.Containers;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles.Emoji
{
	public class EmojiDialogScrollAdapter : ScrollAdapter<AnimateSmileModel, ElementCategory>
	{
		/// <summary>
		/// Cached on first access to AllElementCategories.
		/// </summary>
		ElementCategory[] _allElementCategories;

		public EmojiDialogScrollAdapter([JetBrains.Annotations.NotNull] InfiniteScrollRect owner,
			[JetBrains.Annotations.NotNull] Func<ElementCategory, GameObject> getObject) : base(owner, getObject)
		{
		}

		protected override ElementCategory[] AllElementCategories
		{
			get
			{
				return _allElementCategories ??
				       (_allElementCategories = new[]
					       {new ElementCategory("table_smiles_holders", "EmojiCell")});
			}
		}

		/// <summary>
		/// Rows, not smiles: 5 smiles give ceil(5/2) = 3 rows.
		/// </summary>
		public override int ItemCount => Mathf.CeilToInt(base.ItemCount / 2f);

		public override object ElementType(int position)
		{
			return AllElementCategories[0];
		}

		public override Type GetHolderType(int position)
		{
			return typeof(EmojiCellHolder);
		}

		public override void OnBindViewHolder(ViewHolder viewHolder, int position)
		{
			base.OnBindViewHolder(viewHolder, position);
			((EmojiCellHolder) viewHolder).SetValue(position * 2, 2, DataSet);
		}

		public override void TryInitPool(IPool<object, ViewHolder> poolElements)
		{
			IPoolContainer<ViewHolder> pool = poolElements.GetContainer(AllElementCategories[0]);
			EmojiCellHolder[] allHolder = Owner.Content.RectTransform.GetComponentsInChildren<EmojiCellHolder>();
			foreach (EmojiCellHolder holder in allHolder)
			{
				pool.Put(holder);
			}
		}
	}
}
