/*
 * Keeps two most-recently-used smile lists, one for animated smiles and one for text smiles, and a
 * send cooldown. Each list is loaded lazily from the client save store the first time it is read
 * or updated. Names are resolved against the currently available collection items. SendToHistory
 * moves a sent smile to the front of its list and stamps the cooldown end. The lists are written
 * back as JSON name arrays whenever the client saver raises its save event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Multiplayer.Service;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Table.Activity.Smailes
{
	internal static class SmilesHistory
	{
		/// <summary>
		/// Null until first read or update; null means "not yet loaded from the save store", not
		/// "empty".
		/// </summary>
		private static LinkedList<AnimateSmileModel> _lastUsedAnimateSmiles;
	    private static LinkedList<TextMessageModel> _lastUsedTextSmiles;
	    
		public const int AnimateSmilesHistorySize = 20;
	    public const int TextSmilesHistorySize = 20;

	    /// <summary>
	    /// Subscribes to the save event so both histories are written with the rest of the client
	    /// data. The cooldown defaults to half a second.
	    /// </summary>
	    static SmilesHistory()
		{
			ClientOnlySaver.OnSaveClientData += SaveAnimateSmilesHistory;

			SmileCooldown = 0.5f;
		}

		#region SmilesCooldown

		/// <summary>
		/// Despite the name, SendToHistory stores Time.time plus SmileCooldown here, so it holds
		/// the moment the cooldown ends.
		/// </summary>
		public static float LastSmileSendTime { get; private set; }
		public static float SmileCooldown { get; private set; }


        /// <summary>
        /// Writes the names as a JSON array of strings. Null models are skipped. For names a and b
        /// the result is ["a","b"]. An unloaded (null) list writes nothing, so the stored value is
        /// left as it was.
        /// </summary>
        private static void SaveCollections<T>(ISmartHashtable container, string id, 
            LinkedList<T> collection) 
                where T : ICollectionModel
        {
            if (collection == null) return;
            var sb = new StringBuilder();
            sb.Append('[');
            foreach (var model in collection)
            {
                if (model == null) continue;
                sb.Append("\"");
                sb.Append(model.Name);
                sb.Append("\",");
            }
            // Drops the trailing comma. With no names the builder holds only '[', so nothing is
            // removed and the result is "[]".
            if (sb.Length > 1) sb.Length--;

            sb.Append(']');
            container.SetString(id, sb.ToString());
        }

        private static void SaveAnimateSmilesHistory(ISmartHashtable container)
        {
            SaveCollections(container, "LastSmilies", _lastUsedAnimateSmiles);
            SaveCollections(container, "LastTextSmilies", _lastUsedTextSmiles);
        }

        [CanBeNull]
        private static T FirstSmileByName<T>(ICollection<T> smiles, string name)
            where T : class, ICollectionModel
        {
            foreach (T smile in smiles)
            {
                if (smile.Name == name) return smile;
            }
            return null;
        }

        /// <summary>
        /// The ref parameter lets the first call assign the static field, so later calls skip the
        /// load. Saved names that no longer match an available item are dropped. Loading stops once
        /// maxItem models are kept. Callers get an array copy of the list.
        /// </summary>
        private static T[] GetSmilesHistory<T>(
            string id, 
            int maxItem, 
            ref LinkedList<T> collection) 
                where T : class, ICollectionModel
        {
            if (collection == null)
            {
                collection = new LinkedList<T>();
                var json = ClientOnlySaver.Instance.SmartHashtable.GetString(id, "[]");
                var array = JArray.Parse(json);
                T[] allSmile = CollectionsFacade.GetAvailableItems<T>();
                for (int i = 0, n = array.Count; i < n; i++)
                {
                    T smile = FirstSmileByName(allSmile, array[i].ToFastString());
                    if (smile == null) continue;
                    collection.AddLast(smile);
                    if (collection.Count == maxItem) break;
                }
            }
            return collection.ToArray();
        }

        [NotNull]
        public static AnimateSmileModel[] GetAnimateSmilesHistory() =>
            GetSmilesHistory("LastSmilies", AnimateSmilesHistorySize, ref _lastUsedAnimateSmiles);
	    
        [NotNull]
        public static TextMessageModel[] GetTextSmilesHistory() =>
            GetSmilesHistory("LastTextSmilies", TextSmilesHistorySize, ref _lastUsedTextSmiles);

	    /// <summary>
	    /// Moves the model to the front, removing an earlier copy so it appears once. The tail is
	    /// trimmed when the count reaches maxItems.
	    /// </summary>
	    private static void UpdateList<T>(SmaileActivity.IMessageModel model, 
            ref LinkedList<T> list, 
            int maxItems) 
                where T : SmaileActivity.IMessageModel
	    {
	        T castModel = (T)model;
	        list.Remove(castModel);
	        list.AddFirst(castModel);
	        if (list.Count == maxItems) list.RemoveLast();
        }

	    /// <summary>
	    /// Each branch loads the stored history first, because UpdateList needs a non-null list.
	    /// Loading first also keeps the saved entries instead of starting over. Other message types
	    /// return before the cooldown is stamped.
	    /// </summary>
	    public static void SendToHistory(SmaileActivity.IMessageModel smile)
		{
			switch (smile.Type)
			{
			    case TypeMessage.AnimateSmile:
			        if (_lastUsedAnimateSmiles == null) GetAnimateSmilesHistory();
			        UpdateList((AnimateSmileModel) smile, 
			            ref _lastUsedAnimateSmiles, AnimateSmilesHistorySize);
				    break;
                case TypeMessage.TextSmilie:
                    if (_lastUsedTextSmiles == null) GetTextSmilesHistory();
                    UpdateList(smile, ref _lastUsedTextSmiles, TextSmilesHistorySize);
	                break;
                default: return;
			}

			LastSmileSendTime = Time.time + SmileCooldown;
		}

		private static void AppleKdSmile(string s)
		{
			// Commas become dots so both "0,5" and "0.5" parse under the invariant culture.
			if (float.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var smileCooldown))
				SmileCooldown = smileCooldown;

			DebugPanel.Instance.GetCategory("Смайлы").GetElement<DebugElementInputField>("KD Smile")
				.SetDefValue(smileCooldown.ToString(CultureInfo.InvariantCulture));
		}

		#endregion
	}
}
