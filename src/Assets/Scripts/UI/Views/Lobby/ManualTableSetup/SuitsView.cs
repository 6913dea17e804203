/*
 * Sorts card views into four suit panels and rebuilds the layout after cards arrive or a panel
 * changes size. Awake hooks each panel's Resized event. UpdateCards and ReturnCard both go through
 * AttachCard, which marks the card as placed in the suits area and hands it to the panel chosen by
 * its SuitName. Rebuilds are put off to the end of the frame by a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zentenex.Architecture.MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    internal class SuitsView : View<ModelView>
    {
        [SerializeField]
        private CardsView _heartsPanel = null;

        [SerializeField]
        private CardsView _diamondsPanel = null;

        [SerializeField]
        private CardsView _spadesPanel = null;

        [SerializeField]
        private CardsView _clubsPanel = null;

        private bool _isLayoutUpdateBlocked = false;

        public SuitsView() : base()
        {
        }

        public override void Awake()
        {
            base.Awake();

            _heartsPanel.Resized += OnPanelResized;
            _diamondsPanel.Resized += OnPanelResized;
            _spadesPanel.Resized += OnPanelResized;
            _clubsPanel.Resized += OnPanelResized;
        }

        private void OnPanelResized(object sender, EventArgs eventArgs)
        {
            StartCoroutine(UpdateLayout());
        }

        /// <summary>
        /// Attaches the whole batch first and then starts one deferred rebuild for the full set.
        /// </summary>
        public void UpdateCards(List<CardView> cards)
        {
            _isLayoutUpdateBlocked = true;

            foreach (CardView card in cards) {
                AttachCard(card);
            }

            _isLayoutUpdateBlocked = false;
            StartCoroutine(UpdateLayout());
        }
        
        public void ReturnCard(CardView card)
        {
            AttachCard(card);
        }

        /// <summary>
        /// SuitName must match one of the four suit names exactly. A card that matches none of them
        /// still gets Place.Suits but joins no panel.
        /// </summary>
        private void AttachCard(CardView card)
        {
            card.CurrentPlace = CardView.Place.Suits;

            switch (card.SuitName) {
                case "Hearts":
                    _heartsPanel.AddNewCard(card);
                    break;
                case "Diamonds":
                    _diamondsPanel.AddNewCard(card);
                    break;
                case "Spades":
                    _spadesPanel.AddNewCard(card);
                    break;
                case "Clubs":
                    _clubsPanel.AddNewCard(card);
                    break;
            }
        }

        /// <summary>
        /// Waiting for the end of the frame lets the panels finish their own changes. The rebuild
        /// then forces this RectTransform and its children to recalculate at once.
        /// </summary>
        private IEnumerator UpdateLayout()
        {
            yield return new WaitForEndOfFrame();

            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        }
    }
}
