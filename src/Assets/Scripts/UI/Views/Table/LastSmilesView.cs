/*
 * Shows a row of recently used animated smiles, sized to fit the panel width. Start waits for
 * layout, subscribes to MessageSystem.MessageSelected and measures how many prefab-wide items fit.
 * It allocates _lastSmiles with that capacity, clears the previews, replays the saved history and
 * falls back to default smiles when nothing was loaded. PushSmiles serves both the replay and live
 * selections: it fills the first empty slot or, when the row is full, drops the oldest and shifts
 * left. Reload then draws the changed slots.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Views.Lobby.Collections;
using UI.Views.Lobby.Collections.Holders.Preview;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Views.Table.Activity.Smailes;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Collections;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;
using Zentenex.Helper;
using System;

namespace Assets.Scripts.UI.Views.Table
{
    public class LastSmilesView : MonoBehaviour
    {
        private int _countLastSmailesMax;
        private AnimateSmileModel[] _lastSmiles;
        private GameObject _smileViewBase;
        /// <summary>
        /// Position passed by ref to PoolHelper for a single slot; it is also the loop counter
        /// during a full refresh.
        /// </summary>
        private int _iterator;
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private TransformStates _contentState;
        [SerializeField]
        private List<SmilePreview> _smiles;

        private readonly ElementCategory _smileViewBaseElement = new ElementCategory("SmaileActivityViews", "AnimationSmileFastPanelView");

        void OnDestroy()
        {
            MessageSystem.MessageSelected -= PushSmiles;
        }

        IEnumerator Start()
        {
            yield return null;
            yield return null;
            _canvasGroup = GetComponent<CanvasGroup>();
            // Subscribing before _lastSmiles exists is tolerated because PushSmiles returns early
            // while it is null.
            MessageSystem.MessageSelected += PushSmiles;
            _smileViewBase = ResourcesSystem.GetPrefab(_smileViewBaseElement);
            float width = 0;
            float itemWidth = 0;
            RectTransform currentTransform = (RectTransform)transform;
            // Polls once per frame until both widths are non-trivial and at least one item fits,
            // since a rect can report zero width before layout has run.
            while (width < .1f || itemWidth < .1f || (int)(width / itemWidth) < 1)
            {
                width = currentTransform.rect.width;
                itemWidth = ((RectTransform)_smileViewBase.transform).rect.width;
                yield return null;
            }
            // Integer division floors the count: a 500-wide panel with 120-wide items gives 4
            // slots.
            _countLastSmailesMax = (int)(width / itemWidth);
            _lastSmiles = new AnimateSmileModel[_countLastSmailesMax];
            _contentState.SetActiveState(_countLastSmailesMax.ToString());
            foreach (var item in _smiles)
            {
                item.SetData(string.Empty);
            }
            Load();
            // Slot 0 is still empty only when the history supplied nothing, and then defaults are
            // pushed instead.
            if (_lastSmiles.Length > 0 && _lastSmiles[0] == null) { GetDefaultSmiles(); }
        }

        /// <summary>
        /// Pushes up to four defaults. When "baseCollection" exists, its "smile" entries are
        /// matched by Key against each available smile's Emoji, in collection order, and unmatched
        /// keys are skipped. Otherwise the first four available smiles are pushed.
        /// </summary>
        private void GetDefaultSmiles()
        {
            AnimateSmileModel[] allSmiles = CollectionsFacade.GetAvailableItems<AnimateSmileModel>();

            var collections = InstanceBase<ItemsCollectionsManager>.Instance.CollectionsInfo;

            if (collections.ContainsKey("baseCollection"))
            {
                var coll = collections["baseCollection"];
                var arr = coll.ItemsArray;
                int ic = 0;

                for (int i = 0; i < arr.Length; i++)
                {
                    var nameItem = arr[i];
                    if (nameItem.Type != "smile")
                        continue;

                    var smile = GetSmileByName(allSmiles, nameItem.Key);

                    if (smile == null)
                        continue;

                    PushSmiles(smile);

                    ic++;
                    if (ic == 4)
                        break;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    PushSmiles(allSmiles[i]);
                }
            }
        }

        private AnimateSmileModel GetSmileByName(AnimateSmileModel[] all, string smileName)
        {
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].Emoji == smileName)
                    return all[i];
            }
            return null;
        }

        public void PushSmiles(IMessageModel smileModel)
        {
            if (smileModel.Type != TypeMessage.AnimateSmile)
            {
                return;
            }
            AnimateSmileModel model = smileModel as AnimateSmileModel;
            if (model == null || _lastSmiles == null)
            {
                return;
            }

            // The first slot that is null or has an empty Name takes the model, and only that slot
            // is redrawn; the scan stops if the model already sits in an earlier slot, so a repeat
            // does not move.
            for (int i = 0; i < _lastSmiles.Length; i++)
            {
                if (_lastSmiles[i] == null || string.IsNullOrEmpty(_lastSmiles[i].Name))
                {
                    _lastSmiles[i] = model;
                    Reload(i);
                    return;
                }
                if (_lastSmiles[i] == model)
                {
                    return;
                }
            }
            // Row full and model new: capacity 3 holding A, B and C becomes B, C and D, and
            // Reload(-1) redraws every slot.
            for (int i = 0; i < _lastSmiles.Length - 1; i++)
            {
                _lastSmiles[i] = _lastSmiles[i + 1];
            }
            _lastSmiles[_lastSmiles.Length - 1] = model;
            Reload(-1);
        }

        /// <summary>
        /// An index redraws one slot through PoolHelper, with a factory that instantiates the
        /// prefab and takes its SmilePreview; -1 redraws all _countLastSmailesMax slots directly
        /// from _smiles.
        /// </summary>
        void Reload(int iterator)
        {
            if (iterator != -1)
            {
                _iterator = iterator;
                AnimateSmileModel animateModel = _lastSmiles[iterator];
                SmilePreview smilePreview = PoolHelper.GetNextCustomElement(
                    _smiles,
                    () => Instantiate(_smileViewBase).GetComponent<SmilePreview>(),
                    ref _iterator, transform);
                smilePreview.SetData(animateModel);
                // The lambda captures the local model, so a click sends the smile that was in the
                // slot when it was drawn.
                smilePreview.SetClickAction(() => MessageSystem.TryToSendSmile(animateModel));
            }
            else
            {
                _iterator = 0;
                for (_iterator = 0; _iterator < _countLastSmailesMax; _iterator++)
                {
                    SmilePreview obj = _smiles[_iterator];
                    AnimateSmileModel animateModel = _lastSmiles[_iterator];
                    obj.SetData(animateModel);
                    obj.SetClickAction(() => MessageSystem.TryToSendSmile(animateModel));
                }
            }
        }

        /// <summary>
        /// Fetches the CanvasGroup itself because it may be called before Start has cached one;
        /// hiding sets alpha to 0 and turns off raycasts and interaction.
        /// </summary>
        public void SetVisible(bool value)
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }
            if (_canvasGroup == null)
            {
                return;
            }
            _canvasGroup.alpha = value ? 1f : 0f;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = value;
        }

        private void Load()
        {
            AnimateSmileModel[] smileModels = SmilesHistory.GetAnimateSmilesHistory();
            // Replays from the last entry within capacity down to index 0; history X, Y, Z with
            // capacity 4 gives Z, Y, X followed by one empty slot.
            for (int i = Math.Min(smileModels.Length, _countLastSmailesMax) - 1; i >= 0; i--)
            {
                PushSmiles(smileModels[i]);
            }
        }
    }
}
