/*
 * Keeps a row of text-message previews filled with recent and default text messages. Awake sizes
 * the row, fills it from the text-smile history and then from the available items. While the
 * component is enabled, every text message selected through MessageSystem is pushed in as well.
 * _models matches the previews slot for slot: a new model is appended while slots remain;
 * otherwise the oldest is dropped and the rest shift left. Clicking a preview sends its model
 * through MessageSystem.TryToSendSmile.
 */
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Views.Lobby.Collections;
using UI.Views.Lobby.Collections.Holders.Preview;
using Assets.Scripts.UI.Views.Table.Activity.Smailes;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.GameTableUI.Views
{
    public class LastTextMessagesView : MonoBehaviour
    {
        /// <summary>
        /// Preview slots in display order; slots at or past _countActive are hidden.
        /// </summary>
        [SerializeField]
        private TestMessagePreview[] _previews;

        [NonSerialized]
        private List<TextMessageModel> _models;
        [NonSerialized]
        private int _countActive;

        [SerializeField, Range(1, 20)]
        private int _defActive = 3;

        public void Awake()
        {
            var models = SmilesHistory.GetTextSmilesHistory();

            var available = CollectionsFacade.GetAvailableItems<TextMessageModel>();

            _defActive = Math.Min(_defActive, _previews.Length);

            // The row never shows more slots than there are available items; with 2 available
            // items and _defActive 3, only two previews stay active.
            ChangeActiveCount(Math.Min(_defActive, available.Length));

            _models = new List<TextMessageModel>(_countActive);

            // History is walked from its high end down to index 0, so history index 0 is pushed
            // last and ends in the right-most filled slot.
            for (int i = Math.Min(_countActive, models.Length - 1); i >= 0; i--)
            {
                AddMessageModel(models[i]);
            }

            for (int i = 0; i < available.Length && _models.Count < _countActive; i++)
            {
                var ava = available[i];
                AddMessageModel(ava);
            }
        }

        private void OnEnable()
        {
            MessageSystem.MessageSelected += OnMessageSelected;
        }

        private void OnDisable()
        {
            MessageSystem.MessageSelected -= OnMessageSelected;
        }

        private void OnMessageSelected(IMessageModel smileModel)
        {
            if (smileModel.Type == TypeMessage.TextSmilie)
            {
                AddMessageModel(smileModel as TextMessageModel);
            }
        }

        private void ChangeActiveCount(int count)
        {
            _countActive = count;
            for (int i = 0; i < _previews.Length; i++)
            {
                _previews[i].gameObject.SetActive(i < _countActive);
            }
        }

        private bool AddMessageModel(TextMessageModel model)
        {
            // A model already in the row is neither added nor moved, and false is returned.
            if (_models.Contains(model))
            {
                return false;
            }
            int iter;
            if (_models.Count < _countActive)
            {
                iter = _models.Count;
                _models.Add(model);
                UpdatePreview(iter);
            }
            else if (_models.Count > 1)
            {
                iter = _models.Count - 1;

                for (int i = 0; i < _models.Count - 1; i++)
                {
                    _models[i] = _models[i + 1];
                    UpdatePreview(i);
                }
                _models[_models.Count - 1] = model;
                UpdatePreview(iter);
            }
            else if (_models.Count == 1)
            {
                _models[0] = model;
                UpdatePreview(0);
            }
            return true;
        }

        private void UpdatePreview(int index)
        {
            TestMessagePreview obj = _previews[index];
            obj.SetData(_models[index]);
            obj.SetClickAction(PushSmile);
        }

        private void PushSmile(TextMessageModel model)
        {
            MessageSystem.TryToSendSmile(model);
        }
    }
}
