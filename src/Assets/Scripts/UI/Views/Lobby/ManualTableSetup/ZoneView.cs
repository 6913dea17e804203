/*
 * A card area that can be selected and can hand its cards back. A press on the bound Selection
 * button runs a component event, which Start routes to OnSelected; that lights the selection
 * overlay and raises ZoneSelected. GetZoneCards lists the card views under the base class's grid,
 * and ReturnCards sends that list out through CardsReturning so a listener can take the cards
 * back.
 */
using System;
using System.Collections.Generic;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    internal class ZoneView : CardsView
    {
        public ZoneView() : base()
        {
        }

        public event EventHandler ZoneSelected;
        
        public event EventHandler<CardsReturningEventArgs> CardsReturning;

        [BindProperty(typeof(Text), "ZoneNameText", "text", awake: true)]
        public string ZoneName
        {
            get { return this.GetPropertyValue<string>(() => ZoneName); }
            set { this.OnPropertyChanged<string>(() => ZoneName, value); }
        }
        
        [BindProperty(typeof(CanvasGroup), "Selection", "alpha", awake: true)]
        public float SelectionAlpha
        {
            get { return this.GetPropertyValue<float>(() => SelectionAlpha); }
            set { this.OnPropertyChanged<float>(() => SelectionAlpha, value); }
        }

        [BindAction(typeof(Button), typeof(UnityAction), "Selection", "onClick", awake: true)]
        public void Selected()
        {
            Events.Run(ComponentEvent.Selected);
        }

        public override void Start()
        {
            base.Start();

            Events[ComponentEvent.Selected].AddListener(OnSelected);
        }

        private void OnSelected()
        {
            SelectionAlpha = 1;
            ZoneSelected?.Invoke(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Cards come out in the grid's child order, and a child without a CardView adds a null
        /// entry.
        /// </summary>
        public List<CardView> GetZoneCards()
        {
            List<CardView> cards = new List<CardView>();
            for (int a = 0; a < _grid.transform.childCount; a++) {
                cards.Add(_grid.transform.GetChild(a).gameObject.GetComponent<CardView>());
            }

            return cards;
        }

        public void ReturnCards()
        {
            CardsReturning?.Invoke(this, new CardsReturningEventArgs(GetZoneCards()));
        }

        /// <summary>
        /// Shared with subclasses: PlayerView uses the second member for its own button.
        /// </summary>
        protected enum ComponentEvent
        {
            Selected,
            AttackerButtonClicked
        }
    }
}
