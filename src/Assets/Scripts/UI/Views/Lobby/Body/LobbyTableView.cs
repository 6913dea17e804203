/*
 * Shows one lobby table for a room: it toggles visibility through a CanvasGroup, fills the card
 * count and game-kind icon, picks a table skin by bet, and fills the seat avatars with players or
 * waiting slots. SetRoomData is the entry point; it stores the room even while the object is
 * inactive, and OnEnable replays it once the object becomes active. Game-kind sprites are loaded
 * once per kind and shared by every instance through a static cache.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Assets.Multiplayer.Rooms;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Views.Lobby.Body
{
    internal class LobbyTableView : MonoBehaviour
    {
        /// <summary>
        /// Links a skin object to a bet range; a bet matches when minBet &lt;= bet &lt; maxBet.
        /// </summary>
        [Serializable]
        private class BetTableSkinPair
        {
            public GameObject skin;
            [Tooltip("Inclusively")]
            public int minBet;
            [Tooltip("Exclusively")]
            public int maxBet;
        }

        [SerializeField] private string Id;
        [SerializeField] private Image _kindFilterImage;

        [SerializeField] private TransformStates _states;
        [SerializeField] private LobbyAvatarView[] _avatars;

        [SerializeField] private List<BetTableSkinPair> _tableSkinsByBet;

        private Room _room;

        [SerializeField]
        [BindInInspector("CardsCountText")]
        private TextMeshProUGUI _cardsCount;

        [SerializeField]
        [BindInInspector("GameKindIcon")]
        private Image _gameKindSprite;

        /// <summary>
        /// Shared by all table views and never cleared, so each game kind is requested from
        /// ResourcesSystem at most once.
        /// </summary>
        private static readonly Dictionary<string, Sprite> _kindSpriteCache = new Dictionary<string, Sprite>();
        
        [SerializeField] private CanvasGroup _canvasGroup;
        /// <summary>
        /// Visibility is read from blocksRaycasts, which SetVisible writes together with alpha and
        /// interactable.
        /// </summary>
        private bool IsVisible => _canvasGroup.blocksRaycasts;

        public string CardsCount
        {
            get => _cardsCount == null ? "0" : _cardsCount.text;
            set
            {
                if (_cardsCount != null)
                    _cardsCount.text = value;
            }
        }

        public Sprite GameKindSprite
        {
            get => _gameKindSprite == null ? null : _gameKindSprite.sprite;
            set
            {
                if (_gameKindSprite != null)
                    _gameKindSprite.sprite = value;
            }
        }

        /// <summary>
        /// Falls back to finding the children by name when the serialized references are not set.
        /// </summary>
        private void UpdateCache()
        {
            if (_cardsCount == null)
            {
                _cardsCount = transform.FindChildDeep("CardsCountText").GetComponent<TextMeshProUGUI>();
            }

            if (_gameKindSprite == null)
            {
                _gameKindSprite = transform.FindChildDeep("GameKindIcon").GetComponent<Image>();
            }
        }

        private void SetVisible(bool visible)
        {
            // Skips the writes when the state already matches.
            if (visible == IsVisible) return;

            _canvasGroup.alpha = visible ? 1 : 0;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = visible;
        }

        public void SetRoomData(Room room)
        {
            // A room counts as absent when it is null or reports IsNull; the view is then hidden
            // and forgets the room.
            var roomIsNullOrEmpty = room == null || room.IsNull;
            SetVisible(!roomIsNullOrEmpty);

            if (roomIsNullOrEmpty)
            {
                _room = null;
                return;
            }

            // Stored before the active check so OnEnable can apply this room later.
            Id = room.Id;
            _room = room;
            
            if (!gameObject.activeInHierarchy) return;

            UpdateCache();
            
            CardsCount = room.CardsCount.ToString();

            // Loaded the first time a game kind appears, then served from the shared cache.
            if (!_kindSpriteCache.ContainsKey(room.GameKind))
            {
                _kindSpriteCache[room.GameKind] = (Sprite)ResourcesSystem.GetObject(
                    new ElementCategory("game_kind_sprites", room.GameKind));
            }

            GameKindSprite = _kindSpriteCache[room.GameKind];

            SetTableSkin(room.Bet);
            
            var players = room.Players;

            // Selects the layout state named after the expected player count, for example "4".
            _states.SetActiveState(room.PlayersExpected.ToString());

            // Pooled list, returned to the pool at the end of the method.
            var availableAvatars = ListPool<LobbyAvatarView>.Get();
            
            foreach (var avatar in _avatars)
            {
                // Only avatars that are active after the state switch take part, so the layout for
                // this player count decides which avatars are used.
                if (avatar.gameObject.activeSelf)
                {
                    availableAvatars.Add(avatar);
                }
            }

            // Fills min(active avatars, expected players) seats in order: with 4 expected, 2
            // players and 4 active avatars, seats 0 and 1 show players and seats 2 and 3 show
            // waiting.
            for (int i = 0, count = Math.Min(availableAvatars.Count, room.PlayersExpected); i < count; i++)
            {
                var lobbyAvatar = availableAvatars[i];

                if (i < players.Count)
                {
                    lobbyAvatar.SetPlayerData(players[i]);
                }
                else
                {
                    lobbyAvatar.Wait();
                }
            }

            ListPool<LobbyAvatarView>.Release(availableAvatars);
        }

        private void OnEnable()
        {
            // Replays room data that arrived while the object was inactive.
            UpdateCache();

            if (_room != null && !_room.IsNull)
                SetRoomData(_room);
        }

        public Room GetRoomData()
        {
            return _room;
        }

        private void SetTableSkin(int bet)
        {
            var hasTableSkin = false;
            
            foreach (var betSkinPair in _tableSkinsByBet)
            {
                // With ranges [0,100) and [100,1000), a bet of 100 activates only the second skin
                // and deactivates the first.
                var hasMatch = bet >= betSkinPair.minBet && bet < betSkinPair.maxBet;
                betSkinPair.skin.SetActive(hasMatch);

                if (hasMatch)
                    hasTableSkin = true;
            }

            // Show first skin as default
            if (!hasTableSkin && _tableSkinsByBet.Count > 0)
                _tableSkinsByBet[0].skin.SetActive(true);
        }
    }
}
