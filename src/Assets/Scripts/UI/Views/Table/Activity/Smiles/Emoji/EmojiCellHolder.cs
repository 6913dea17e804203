/*
 * Scroll-list cell holding a fixed row of smile previews that SetValue fills from consecutive
 * models, starting at index. Slots past the end of the list are hidden through a CanvasGroup
 * rather than deactivated. Clicking a filled slot sends its smile through the message system.
 * CanvasGroups are cached in a static dictionary by instance id, and each cell removes its own
 * entries on destroy.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders;
using Zentenex.Modules.InfiniteScroll;
using UI.Views.Lobby.Collections.Holders.Preview;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Table.Activity.Smiles.Emoji
{
    public class EmojiCellHolder : ViewHolder
    {
        [SerializeField] private SmilePreview[] _emojiPreviews;

        private static readonly Dictionary<int, CanvasGroup> _cacheCanvasGroups = new Dictionary<int, CanvasGroup>(32);

        private static CanvasGroup GetCanvasGroup(GameObject go)
        {
            int id = go.GetInstanceID();
            // The CanvasGroup is found or added once per object, and later calls reuse the cached
            // one.
            if (!_cacheCanvasGroups.ContainsKey(id))
                _cacheCanvasGroups[id] = go.GetComponent<CanvasGroup>() != null ? go.GetComponent<CanvasGroup>() : go.AddComponent<CanvasGroup>();
            return _cacheCanvasGroups[id];
        }

        public void SetValue(int index, int count, IList<AnimateSmileModel> moldes)
        {
            int modelCount = moldes.Count;

            var entityIndex = 0;
            // Slot count is capped by both preview count and count: with 6 previews, count 4,
            // index 10 and 12 models, the first two slots show models 10 and 11, the third and
            // fourth are hidden, and the last two are untouched.
            for(int i = 0, length = Math.Min(this._emojiPreviews.Length, count); i < length; i++)
            {
                var preview = this._emojiPreviews[entityIndex];
                var canvasGroup = GetCanvasGroup(preview.gameObject);
                var showEmoji = modelCount > index;

                if(showEmoji)
                {
	                var model = moldes[index];
	                preview.SetData(model);
	                preview.SetClickAction(() =>
	                {
		                GameTableCore.Systems.MessageSystem.TryToSendSmile(model);
	                });
                }

                canvasGroup.alpha = showEmoji ? 1 : 0;
                canvasGroup.blocksRaycasts = showEmoji;

                entityIndex ++;
                index ++;
            }
        }

        private void OnDestroy()
        {
            for(int i = 0, length = _emojiPreviews.Length; i < length; i++)
            {
                int id = _emojiPreviews[i].gameObject.GetInstanceID();
                _cacheCanvasGroups.Remove(id);
            }
        }
	}
}
