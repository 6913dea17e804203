/*
 * Drives one opponent seat at the game table. UpdateView takes a player snapshot and the game
 * state, then sets the name, avatar, hat, league icon, ready marker, timer, role display and
 * card-hand fan to match. A missing player or one who left resets the seat to placeholders.
 * CreateZone registers the hand with ZonesData and stores the zone id that SetCardCount matches
 * against; Update then keeps that zone's position in sync each frame. Message components follow
 * the seat's occupant through MessageSystem, and profile clicks and AbusedManager changes act on
 * the last player stored.
 */
using System;
using System.Collections.Generic;
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.Helpers;
using Assets.Scripts.LobbyUI.Header;
using Assets.Scripts.MessageComponents;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Profile;
using GameTableCore;
using GameTableCore.Systems;
using model;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using Services.Ladder;
using TMPro;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

// ReSharper disable Unity.PreferAddressByIdToGraphicsParams
namespace Assets.Scripts.GameTableCore.Components
{
    public class OpponentViewComponent : MonoBehaviour
    {
        #region Static
        private static Sprite _nullAvatar;
        #endregion

        #region Inspector
        public Image Avatar;
        /// <summary>
        /// Zone id given to CreateZone; SetCardCount shrinks every CardsSystem card whose place
        /// equals it.
        /// </summary>
        private string _zoneId;


        [Header("Обозначение ролей")]
        [SerializeField] private RoleIndicatorComponent _roleIndicator;

        [Header("Анимация ролей")]
        [SerializeField] private PlayableDirector _defenderAnimation;
        [SerializeField] private PlayableAsset _defenderForward;
        [SerializeField] private PlayableAsset _noDefenderBackward;
        [SerializeField] private ColorCategory _rolesCategory;

        [Header("Имя")]
        [SerializeField] private NameComponent _nameComponent;

        [Header("Таймер")]
        [SerializeField] private TimerComponent _timer;

        public Transform ChipsSlot;

        [SerializeField] private GameObject _waitingGroup;

        [SerializeField] private GameObject _readyState;
        [SerializeField] private TextMeshProUGUI _cardCount;
        [SerializeField] private GameObject _cardsImages;
        [SerializeField] private GameObject _cardsCountBg;
        [SerializeField] private TransformStates _cardHand;
        [SerializeField] private Transform _cardHandPivot;
        [SerializeField] private Button _profileButton;

        [SerializeField, BindInInspector("ProfileHatComponent")]
        private HatComponent _hatComponent;

        [SerializeField, BindInInspector("LeagueIcon")]
        private Image _leagueIcon;
        [SerializeField] private GameObject _shadowLeagua;
        [SerializeField] private OpponentViewFriendship _friendshipIndicator;
        #endregion

        #region Private
        /// <summary>
        /// Hand-zone data registered with ZonesData in CreateZone and null before that; Update
        /// writes the pivot's current position into it every frame.
        /// </summary>
        private ZonesData.TransformData _transformData;
        /// <summary>
        /// Pending avatar download, kept so SetAvatar can cancel it with the same UpdateAvatar
        /// callback before starting another.
        /// </summary>
        private AvatarsCache.LoadTextureTask _taskLoadTexture;
        /// <summary>
        /// Last player passed to UpdateView, or null for an empty seat; UpdateMessageComponents
        /// reads it before it is replaced to detect a change of occupant.
        /// </summary>
        private Player _playerData;
        #endregion

        #region Animation
        [Header("Анимация")]
        public string AnimationNameFromDeck = "DeckOpponent";
        public string AnimationNameFromTrump = "DeckOpponent";
        private float _waitReadyTimer = 1.5f;
        #endregion

        #region Message

        [Header("Messages")]
        [SerializeField, BindInInspector("EmojiMessage")]
        private EmojiMessageComponent _emojiMessageComponent;

        [SerializeField, BindInInspector("TestMessage")]
        private TextMessageComponent _textMessageComponent;

        [SerializeField, BindInInspector("StateMessage")]
        private StateMessageComponent _stateMessageComponent;
        #endregion

        #region State
        [Header("Аватары")]
        [SerializeField]
        private Sprite _emptyAvatar;
        [SerializeField]
        private Sprite _waitingAvatar;

        private bool _isDisconnected;
        private bool _leftRoom;

        [SerializeField, HideInInspector]
        private Sprite _disconnected;

        [HideInInspector]
        public bool IsPlayerTimerActive;

        /// <summary>
        /// Loaded from ResourcesSystem on first use and cached in the serialized field, so later
        /// reads skip the lookup.
        /// </summary>
        private Sprite DisconnectedIcon {
            get {
                if (_disconnected == null) {
                    _disconnected = (Sprite)ResourcesSystem.GetObject(new ElementCategory(
                        "avatar_data",
                        "disconnected_avatar"));
                }
                return _disconnected;
            }
        }

        #endregion

        /// <summary>
        /// Delegates to the timer; isTimeChanged is passed through from TimerComponent unchanged.
        /// </summary>
        public double GetCurrentTime(double timeLeft, out bool isTimeChanged)
        {
            return _timer.GetCurrentTime(timeLeft, out isTimeChanged);
        }

        #region MonoBehaviour implementation
        private void Start()
        {
            // Removing before adding keeps the click and AbuseChanged handlers from being attached
            // twice.
            UnsubscribeEvents();
            SubscribeEvents();

            // Draws the seat as empty while the room fills: with null data the waiting group shows
            // and SetAvatar, having no URL and no player id, picks the waiting avatar.
            UpdateView(null, false, _isDisconnected, _leftRoom, Assets.Multiplayer.MultiplayerModel.MultiplayerGameState.FillingRoom, 0, false, 1, GameTableSystem.Instance.GetTurnTimeOut(), null); 

            _roleIndicator.UpdateRole(RoleType.Pending);
            _nameComponent.UpdateRole(RoleType.Pending);
            _timer.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (_transformData != null)
            {
                // Keeps the registered zone following the pivot, so readers of ZonesData get the
                // pivot's current position.
                _transformData.Position = _cardHandPivot.position;
            }
        }

        private void OnDestroy()
        {
            UnsubscribeEvents();
            // Passing null detaches this seat's message components from the last player id.
            UpdateMessageComponents(null);
        }
        #endregion

        #region Subscribe and Unsubscribe events
        private void SubscribeEvents()
        {
            _profileButton.onClick.AddListener(OnProfileButtonClick);
            AbusedManager.AbuseChanged += OnAbusedStatusChanged;
        }

        private void UnsubscribeEvents()
        {
            _profileButton.onClick.RemoveListener(OnProfileButtonClick);
            AbusedManager.AbuseChanged -= OnAbusedStatusChanged;
        }

        #endregion

        /// <summary>
        /// Always returns true. Message components are re-bound first, while _playerData still
        /// holds the previous player, because UpdateMessageComponents compares the old and new ids.
        /// leftRoom is handled like an empty seat, except that the waiting group appears only when
        /// data itself is null.
        /// </summary>
        public bool UpdateView(Player data, bool isReady, bool isDisconnected, bool leftRoom, MultiplayerGameState state, int cardCount, bool viewTimer, int turnTimeout, double newTime, List<int> friendsGroups)
        {
            UpdateMessageComponents(leftRoom ? null : data);

            _playerData = data;
            IsPlayerTimerActive = viewTimer;

            _waitingGroup.SetActive(state == MultiplayerGameState.FillingRoom && data == null);

            // The ready marker still follows isReady here, even though the seat shows no player.
            if (data == null || leftRoom)
            {
                _nameComponent.gameObject.SetActive(false);

                SetName(string.Empty, string.Empty);                
                SetAvatar(null, null, false);
                SetRoles(null);
                SetCardCount(0);

                _readyState.SetActive(isReady);
                _hatComponent.SetHat(null);
                _leagueIcon.enabled = false;
                _shadowLeagua.SetActive(false);
                _playerData = null;

                _friendshipIndicator.gameObject.SetActive(false);

                _roleIndicator.UpdateRole(RoleType.Pending);
                _nameComponent.UpdateRole(RoleType.Pending);
                _timer.gameObject.SetActive(false);
            }
            else
            {
                // Publishes the chip slot in viewport coordinates under "<playerId>_chipsSlot",
                // recomputed on every update for this player.
                ZonesData.Instance.SetData(data.Id + "_chipsSlot",
                    new ZonesData.TransformData {Position = Camera.main.WorldToViewportPoint(ChipsSlot.position)});
                // Only the 256x256 avatar entry is used; if it is missing, SetAvatar receives null
                // and, unless AbusedManager supplies a URL, shows the empty avatar because the
                // player id is set.
                SetAvatar(data.Avatars.TryGetValue("256x256", out var url) ? url : null, data.Id, isDisconnected);
                data.SelectedItems.TryGetValue("hat", out var hat);
                _hatComponent.SetHat(hat);
                _friendshipIndicator.gameObject.SetActive(true);
                _friendshipIndicator.Repaint(friendsGroups);

                // The icon is enabled whether or not LadderManager was available to set its
                // sprite.
                if (InstanceBase<LadderManager>.IsInitialized)
                    InstanceBase<LadderManager>.Instance.SetLeagueIcon(data.LadderLeagueIndex, _leagueIcon);
                
                _leagueIcon.enabled = true;
          
                _shadowLeagua.SetActive(true);

                // A demonstration game is always drawn as started, whatever state was passed.
                if (ScenesSharedData.IsDemonstrationGame)
                {
                    state = MultiplayerGameState.GameStarted;
                }

                switch (state)
                {
                    // Between games the seat shows no roles and no cards, keeps the name visible,
                    // and resets the timer to the player's TimeLeft while hiding it.
                    case MultiplayerGameState.FillingRoom:
                    case MultiplayerGameState.Ended:
                        SetRoles(null);
                        _nameComponent.gameObject.SetActive(true);
                        SetName(data.Name, data.Id);
                        SetCardCount(0);
                        _readyState.SetActive(isReady);
                        _timer.Init(data.TimeLeft);
                        if (_timer.gameObject.activeInHierarchy)
                            _timer.gameObject.SetActive(false);
                        break;
                    // During play the timer is shown and the name is hidden whenever viewTimer is
                    // true for this player.
                    case MultiplayerGameState.GameStarted:
                    case MultiplayerGameState.PlayerFinished:
                        if (!_timer.gameObject.activeInHierarchy)
                        {
                            _timer.gameObject.SetActive(true);
                        }
                        _readyState.SetActive(false);
                        _nameComponent.gameObject.SetActive(!viewTimer);
                        _timer.UpdateTime(newTime);
                        SetName(data.Name,data.Id);
                        SetRoles(data.Roles);
                        SetCardCount(cardCount);
                        break;
                }
            }

            return true;
        }

        private void OnProfileButtonClick()
        {
            if (_playerData == null)
            {
                return;
            }
            // Opens the profile screen as a unique view and hands it the opponent's id and name
            // once it is created.
            UINavigationHelper.ShowUnique<ProfileActivity>( null, view =>
            {
                var profileActivity = (ProfileActivity)view;
                profileActivity.SetOponent(_playerData.Id, _playerData.Name);
            }, false, false);
        }

        /// <summary>
        /// Reapplies the avatar and name through AbusedManager when this seat's player changes
        /// status; events for other players are ignored.
        /// </summary>
        private void OnAbusedStatusChanged(string playerId, AbusedManager.Abused abused)
        {
            if (_playerData != null && _playerData.Id == playerId)
            {
                _playerData.Avatars.TryGetValue("256x256", out var url);
                SetAvatar(url, _playerData.Id, _isDisconnected);
                SetName(_playerData.Name,_playerData.Id);
            }
        }

        /// <summary>
        /// Only the first role counts. For Defender, the defender timeline plays forward if the
        /// backward clip is current. Any other role, or none, plays the backward clip if the
        /// forward one is current, so each transition plays once. A null or empty list also hides
        /// the timer and resets both indicators to Pending.
        /// </summary>
        private void SetRoles(logic.List<string> roles)
        {
            if (roles != null && roles.Count > 0)
            {
                var role = roles[0];
                _timer.UpdateRole(role);
                _roleIndicator.UpdateRole(role);
                _nameComponent.UpdateRole(role);
                if (role == RoleType.Defender)
                {
                    // Clips are matched by name against the director's current playable asset.
                    if (_defenderAnimation.playableAsset.name == _noDefenderBackward.name)
                    {
                        _defenderAnimation.Play(_defenderForward);
                    }
                    return;
                }
            }
            else
            {
                _timer.gameObject.SetActive(false);
                _roleIndicator.UpdateRole(RoleType.Pending);
                _nameComponent.UpdateRole(RoleType.Pending);
            }
            if (_defenderAnimation.playableAsset.name == _defenderForward.name)
            {
                _defenderAnimation.Play(_noDefenderBackward);
            }
        }
        /// <summary>
        /// The name is shown as given unless AbusedManager is initialized and a player id exists;
        /// in that case the manager's entry for that id decides the displayed name.
        /// </summary>
        private void SetName(string s,string playerId)
        {
            var name = string.Empty;

            if (InstanceBase<AbusedManager>.IsInitialized)
            {
                name = !string.IsNullOrEmpty(playerId)
                    ? InstanceBase<AbusedManager>.Instance.GetAbused(playerId).GetName(s)
                    : s;
            }
            else
            {
                name = s;
            }
            
            _nameComponent.SetName(name);
        }

        /// <summary>
        /// Zero or negative counts hide the hand. The fan graphic has states "1" to "6", so 9 cards
        /// show state "6" while the label reads 9.
        /// </summary>
        private void SetCardCount(int cardCount)
        {
            var isDataValid = cardCount > 0;
            _cardsImages.SetActive(isDataValid);
            _cardsCountBg.SetActive(isDataValid);
            _cardHand.gameObject.SetActive(isDataValid);
            if (isDataValid)
            {
                _cardCount.text = cardCount.ToString();
                var stateNum = Math.Min(cardCount, 6);
                var state = stateNum.ToString();

                _cardHand.SetActiveState(state);

                CardsSystem system = CardsSystem.Instance;
                var places = system.CardsToPlaces;
                // Cards that CardsSystem places in this seat's zone are scaled to zero, leaving
                // the fan graphic as the visible hand.
                for (int i = 0; i < places.Length; i++)
                {
                    var s = places[i];
                    if (s == _zoneId) 
                        system.CardsTransforms[i].localScale = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// A disconnected player gets the disconnected icon and nothing is loaded. Otherwise
        /// AbusedManager may replace the URL, any earlier download is cancelled, and the sprite
        /// comes from DefaultAvatarsCache or from an AvatarsCache load that calls UpdateAvatar when
        /// it finishes. With no URL, an empty seat (no player id) shows the waiting avatar and an
        /// occupied one the empty avatar.
        /// </summary>
        private void SetAvatar(string avatarUrl, string playerId, bool isDisconnected)
        {
            if (isDisconnected) {
                UpdateAvatar(DisconnectedIcon);
                return;
            }
            var url = avatarUrl;

            if (InstanceBase<AbusedManager>.IsInitialized)
            {
                url = !string.IsNullOrEmpty(playerId)
                    ? InstanceBase<AbusedManager>.Instance.GetAbused(playerId).GetAvatarURL(avatarUrl)
                    : avatarUrl;
            }
            
            if (_taskLoadTexture != null)
            {
                _taskLoadTexture.Cancel(UpdateAvatar);
                _taskLoadTexture = null;
            }

            if (string.IsNullOrEmpty(url))
            {
                UpdateAvatar(string.IsNullOrEmpty(playerId) ? _waitingAvatar : _emptyAvatar);
            }
            else
            {
                Sprite sprite = InstanceBase<DefaultAvatarsCache>.Instance.GetAvatar(url);

                if (sprite != null)
                {
                    UpdateAvatar(sprite);
                }
                else
                {
                    _taskLoadTexture = AvatarsCache.Load(url);

                    if (!_taskLoadTexture.IsTextureLoaded)
                    {
                        _taskLoadTexture.AddListener(UpdateAvatar);
                    }
                    else
                    {
                        // An already-loaded texture is applied at once and the task is dropped, so
                        // nothing is left to cancel.
                        UpdateAvatar(_taskLoadTexture.Sprite);
                        _taskLoadTexture = null;
                    }
                }
            }
        }

        private void UpdateAvatar(Sprite sprite)
        {
            if (Avatar != null)
            {
                Avatar.sprite = sprite;
            }
        }

        /// <summary>
        /// Registers this seat's hand as zone zn with the pivot's pose, the animations for cards
        /// arriving from the deck, the trump or a table subzone (the last supplied by the caller),
        /// and the arrival animation name.
        /// </summary>
        public void CreateZone(string zn, string fromTableSlotAnimation)
        {
            _transformData = new ZonesData.TransformData
            {
                Position = _cardHandPivot.position,
                Rotation = _cardHandPivot.rotation,
                AnimationFullNameFrom = new Dictionary<string, string> 
                {
                    {"Deck", AnimationNameFromDeck},
                    {"Trump", AnimationNameFromTrump},
                    {"TableSubzone", fromTableSlotAnimation}
                }, 
                AnimationName = "InOpponentHand" 
            };
            // OppZoneIdTest is static, so with several opponent seats it holds the zone of
            // whichever seat ran CreateZone last.
            OppZoneIdTest = zn;
            _zoneId = zn;
            ZonesData.Instance.SetData(zn, _transformData);
        }
        public static string OppZoneIdTest;

        #region Message

        /// <summary>
        /// Does nothing when the occupant is unchanged (both null or the same id). Otherwise the
        /// three message components are removed from the old id and registered under the new one.
        /// </summary>
        private void UpdateMessageComponents(Player data)
        {
            if ((_playerData == null && data == null) ||
                _playerData != null && data != null && _playerData.Id == data.Id)
            {
                return;
            }

            if (_playerData != null)
            {
                MessageSystem.RemoveComponent(_playerData.Id, _emojiMessageComponent);
                MessageSystem.RemoveComponent(_playerData.Id, _textMessageComponent);
                MessageSystem.RemoveComponent(_playerData.Id, _stateMessageComponent);
            }

            if (data != null)
            {
                MessageSystem.SetComponent(data.Id, _emojiMessageComponent);
                MessageSystem.SetComponent(data.Id, _textMessageComponent);
                MessageSystem.SetComponent(data.Id, _stateMessageComponent);
            }
        }


        #endregion
    }
}
