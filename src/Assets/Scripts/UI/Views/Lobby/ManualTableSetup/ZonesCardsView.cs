/*
 * Holds the deck zone, the trump zone and one PlayerView zone per player for manual table setup,
 * and tracks which zone receives new cards. Every zone reports selection, card returns and resizes
 * back here. A selection clears the highlight on all other zones and becomes the target of
 * AddCardToSelectedZone. Card returns are raised again to outside listeners, and resizes schedule
 * a layout rebuild at the end of the frame. The Init methods load a stored layout into the zones
 * and the Get methods read it back out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.ViewModel.EventArgs;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    internal class ZonesCardsView : View<ModelView>
    {
        [SerializeField]
        private PlayerView _playerViewPrefab = null;

        [SerializeField]
        private ZoneView _deckZone = null;

        [SerializeField]
        private ZoneView _trumpZone = null;

        [SerializeField]
        private VerticalLayoutGroup _verticalLayout = null;

        /// <summary>
        /// Player zones in display order; index 0 is the zone created in Awake.
        /// </summary>
        private List<PlayerView> _zones;

        /// <summary>
        /// Target of AddCardToSelectedZone. It starts as the deck zone in Start and falls back to
        /// the deck zone when the selected player zone is removed.
        /// </summary>
        private ZoneView _selectedZone;

        /// <summary>
        /// True only while ResetZones resizes every zone, so the Resized events raised by those
        /// calls do not each schedule a rebuild.
        /// </summary>
        private bool _isLayoutUpdateBlocked;

        public ZonesCardsView() : base()
        {
        }

        public event EventHandler<CardsReturningEventArgs> CardsReturning;

        public override void Awake()
        {
            _zones = new List<PlayerView>();
            _deckZone.ZoneSelected += OnZoneSelected;
            _deckZone.CardsReturning += OnZoneCardsReturning;
            _deckZone.Resized += OnZoneResized;
            _trumpZone.ZoneSelected += OnZoneSelected;
            _trumpZone.CardsReturning += OnZoneCardsReturning;
            _trumpZone.Resized += OnZoneResized;

            // Creates the first player zone, so the list holds at least one entry after Awake,
            // which ChangePlayersCount relies on when it reads _zones[0].
            CreateZone("Я:");
        }

        public override void Start()
        {
            base.Start();

            // The deck zone is the default target. Its overlay is lit here directly because no
            // ZoneSelected event runs for it.
            _deckZone.SelectionAlpha = 1f;
            _selectedZone = _deckZone;
        }

        public void ChangePlayersCount(int playersCount)
        {
            if (playersCount > _zones.Count) {
                int zonesToCreate = playersCount - _zones.Count;
                for (int a = 0; a < zonesToCreate; a++) {
                    // New zones are numbered from the current count: growing from 1 zone to 3 adds
                    // labels numbered 2 and 3 after the fixed prefix.
                    CreateZone("Игрок" + (_zones.Count + 1) + ":");
                }
            }
            else if (playersCount < _zones.Count) {
                int zonesToDelete = _zones.Count - playersCount;
                for (int a = 0; a < zonesToDelete; a++) {
                    // Zones are removed from the end, so the first zone stays. Each removed zone
                    // first returns its cards, then leaves the layout and loses every handler
                    // added in CreateZone before it is destroyed.
                    PlayerView zone = _zones[_zones.Count - 1];
                    zone.ReturnCards();
                    zone.transform.SetParent(null);
                    zone.ZoneSelected -= OnZoneSelected;
                    zone.CardsReturning -= OnZoneCardsReturning;
                    zone.Resized -= OnZoneResized;
                    zone.AttackerButtonClicked -= OnPlayerZoneAttackerButtonClicked;

                    // If the removed zone was the target, the deck zone takes over and is
                    // highlighted so that the selection stays visible.
                    if (_selectedZone.Equals(zone)) {
                        _selectedZone = _deckZone;
                        _deckZone.SelectionAlpha = 1f;
                    }

                    _zones.Remove(zone);
                    Destroy(zone.gameObject);
                }
            }

            // After any change, the first zone gets role A, the next zone gets role D, and every
            // zone is resized.
            ResetRoles(_zones[0]);
            ResetZones();
        }

        private void CreateZone(string name)
        {
            // The prefab reference is itself a PlayerView, so the GetComponent call returns the
            // component on the new instance.
            PlayerView visualObject = Instantiate(_playerViewPrefab);
            
            PlayerView newZoneView = visualObject.GetComponent<PlayerView>();
            newZoneView.ZoneName = name;
            newZoneView.ZoneSelected += OnZoneSelected;
            newZoneView.CardsReturning += OnZoneCardsReturning;
            newZoneView.Resized += OnZoneResized;
            newZoneView.AttackerButtonClicked += OnPlayerZoneAttackerButtonClicked;

            _zones.Add(newZoneView);
            // Passing false for worldPositionStays keeps the prefab's local layout values under
            // the vertical layout.
            visualObject.transform.SetParent(_verticalLayout.transform, false);
        }

        private IEnumerator UpdateLayout()
        {
            yield return new WaitForEndOfFrame();

            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        }

        public void AddCardToSelectedZone(CardView card)
        {
            // Only the trump zone marks cards as Trump; the deck zone and the player zones both
            // use ZoneCards.
            card.CurrentPlace = _selectedZone.Equals(_trumpZone) ? CardView.Place.Trump : CardView.Place.ZoneCards;
            _selectedZone.AddNewCard(card);
        }
        
        public void ResetZones()
        {
            _isLayoutUpdateBlocked = true;

            _deckZone.Resize();
            _trumpZone.Resize();
            foreach (PlayerView zone in _zones) {
                zone.Resize();
            }

            _isLayoutUpdateBlocked = false;
            StartCoroutine(UpdateLayout());
        }

        /// <summary>
        /// Gives role A to the given zone, role D to the zone after it with wrap-around, and role P
        /// to the rest. The extra a++ makes the loop skip the D zone. For example, with three zones
        /// and the given zone at index 2, zones 0 and 1 get P, zone 2 gets A, and 3 % 3 = 0 then
        /// sets zone 0 to D.
        /// </summary>
        private void ResetRoles(PlayerView attacker)
        {
            for (int a = 0; a < _zones.Count; a++) {
                if (attacker.Equals(_zones[a])) {
                    _zones[a].SetRole(PlayerView.RoleType.Attacker);
                    a++;
                    _zones[a % _zones.Count].SetRole(PlayerView.RoleType.Defender);
                }
                else {
                    _zones[a].SetRole(PlayerView.RoleType.Pending);
                }
            }
        }
        
        public List<CardView> GetDeckZoneCards()
        {
            return _deckZone.GetZoneCards();
        }

        /// <summary>
        /// The trump zone must hold at least one card; an empty zone makes the list indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CardView GetTrumpCard()
        {
            return _trumpZone.GetZoneCards()[0];
        }

        /// <summary>
        /// One PlayerInfo per player zone, in list order, with the zone's label, its role letter
        /// and its cards.
        /// </summary>
        public List<PlayerInfo> GetPlayersCards()
        {
            List<PlayerInfo> playersInfo = new List<PlayerInfo>();
            foreach (PlayerView zone in _zones) {
                playersInfo.Add(new PlayerInfo(zone.ZoneName, zone.Role, zone.GetZoneCards()));
            }

            return playersInfo;
        }

        public void InitDeckWithCards(List<CardView> cards)
        {
            foreach (CardView card in cards) {
                card.CurrentPlace = CardView.Place.ZoneCards;
                _deckZone.AddNewCard(card);
            }
        }

        public void InitTrumpWithCard(CardView card)
        {
            card.CurrentPlace = CardView.Place.Trump;
            _trumpZone.AddNewCard(card);
        }

        /// <summary>
        /// Entry i goes to zone i. If there are more players than zones, _zones[a] throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void InitPlayers(List<PlayerInfo> players)
        {
            for (int a = 0; a < players.Count; a++) {
                _zones[a].SetRole(players[a].Role);
                foreach (CardView card in players[a].Cards) {
                    card.CurrentPlace = CardView.Place.ZoneCards;
                    _zones[a].AddNewCard(card);
                }
            }
        }

        private void OnZoneSelected(object sender, EventArgs e)
        {
            // ZoneView.OnSelected has already lit the sender's own overlay, so only the other
            // zones are cleared here.
            if (!sender.Equals(_deckZone)) {
                _deckZone.SelectionAlpha = 0;
            }

            if (!sender.Equals(_trumpZone)) {
                _trumpZone.SelectionAlpha = 0;
            }
            
            foreach (PlayerView zone in _zones) {
                if (!sender.Equals(zone)) {
                    zone.SelectionAlpha = 0;
                }
            }

            _selectedZone = sender as ZoneView;
        }

        private void OnZoneResized(object sender, EventArgs e)
        {
            if (_isLayoutUpdateBlocked) {
                return;
            }

            StartCoroutine(UpdateLayout());
        }

        private void OnZoneCardsReturning(object sender, CardsReturningEventArgs e)
        {
            // Raised again with this view as sender and the same arguments, so one listener here
            // covers every zone. That includes a removed zone's last return, which runs before its
            // handlers are detached.
            CardsReturning?.Invoke(this, e);
        }

        private void OnPlayerZoneAttackerButtonClicked(object sender, EventArgs eventArgs)
        {
            // The clicked zone becomes role A and the zone after it becomes role D.
            ResetRoles(sender as PlayerView);
        }
    }
}
