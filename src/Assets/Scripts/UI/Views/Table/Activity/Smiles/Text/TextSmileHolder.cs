/*
 * Scroll-row holder with a fixed set of slots. Bind fills up to count slots with consecutive
 * models starting at index, and wires each button to send its own model. Slots past the end of the
 * data are hidden through canvas-group alpha and raycast blocking rather than by deactivating
 * them.
 */
using System;
using System.Collections.Generic;
using Zentenex.Modules.InfiniteScroll;
using System.Linq;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using UI.Views.Table.Activity.SmaileActivity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles.Text
{
	public class TextSmileHolder : ViewHolder
	{
		[SerializeField] private ViewData[] _views = default;

		public void Bind(int index, int count, IList<TextMessageModel> moldes)
		{
			int dataCount = moldes.Count;

			var attachCount = Math.Min(_views.Length, count);
			for (int i = 0; i < attachCount; i++)
			{
				var data = _views[i];
				var group = data.CanvasGroup;

				// Example: with 5 models and a row bound at index 4 with 2 slots, slot 0 shows
				// model 4 and slot 1 is hidden.
				bool active = dataCount > index;
				if (active)
				{
					var model = moldes[index];

					// Clearing first stops a reused holder from also sending the model it showed
					// before.
					data.Button.onClick.RemoveAllListeners();
					data.Button.onClick.AddListener(() =>
					{
						MessageSystem.TryToSendSmile(model);
					});

					data.Message.text = model.Message;
				}

				group.alpha = active ? 1 : 0;
				group.blocksRaycasts = active;

				 
				index++;
			}
		}

		[Serializable]
		private struct ViewData
		{
			public TMPro.TextMeshProUGUI Message;
			public CanvasGroup CanvasGroup;
			public Button Button;
		}
	}
}
