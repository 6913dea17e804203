/*
 * Drives the deck visuals. Awake registers the deck and trump transforms with ZonesData and
 * precomputes one stacked slot per possible card. Each frame, once the game model exists, it swaps
 * the trump suit icon when the model's trump changes and updates the deck count text. It shows the
 * suit icon only when the deck is empty during play, and toggles the deck shadow from the table's
 * per-zone card counts. Counts are read from GameTableSystem.CardsToPlaces, where entry i is the
 * zone name of card i.
 */
using System.Collections.Generic;
using Assets.GameMode;
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Scripts.GameTableCore.Systems;
using gameLogic.durak;
using GameTableCore.Systems;
using Zentenex.Helper;
using Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using TMPro;
using UnityEngine;

namespace GameTableCore.Components
{
    public class DeckSystem : MonoBehaviour
    {
        /// <summary>
        /// Counts below this show as a blank, so 0 or 1 remaining cards display no number.
        /// </summary>
        private const int MinDeckSizeToDisplay = 2;
        
        private Transform _placeHolder;
        private Transform _trump;
        private SpriteRenderer _trumpSuit;
        private GameObject _deckShadow;
        private string _currentSuit;
        private ZonesData.TransformData _deckData;
        private SpriteCategory _spriteCollections;

        public TextMeshPro CardsCount;

        [SerializeField] 
        private ProgramAnimation _toTrash;

        /// <summary>
        /// Vertical gap between stacked deck slots. It is read only in Awake, so changing it later
        /// does not move existing slots.
        /// </summary>
        public float CardOffsetY = 0.5f;
        /// <summary>
        /// Number of deck slots built in Awake and the capacity of ViewSubzones.
        /// </summary>
        public int MaxPosibleCardCount = 52;

        private void Awake()
        {
            _trumpSuit = transform.Find("TrumpSuit").GetComponent<SpriteRenderer>();
            _placeHolder = transform.FindChildDeep("PlaceHolder");
            _deckShadow = _placeHolder.Find("DeckShadow").gameObject;
            _trump = transform.FindChildDeep(DurakZoneName.Trump);
            ZonesData.Instance.SetData(DurakZoneName.Trump, _trump);
            _deckData = ZonesData.Instance.SetData(DurakZoneName.Deck, _placeHolder);
            _deckData.ViewSubzones = new List<ZonesData.TransformData>(MaxPosibleCardCount);
            var offset = 0f;
            // Example with the placeholder at y 0 and CardOffsetY 0.5: slot 0 sits at y 0, slot 1
            // at 0.5, and slot 51 at 25.5. Rotation and scale are copied from the placeholder, and
            // OneCardIndex stores the slot's stack position.
            for (var v = 0; v < MaxPosibleCardCount; v++)
            {
                var deckCardPosition = new Vector3(_deckData.Position.x, _deckData.Position.y + offset, _deckData.Position.z);
                _deckData.ViewSubzones.Add(new ZonesData.TransformData
                {
                    OneCardIndex = (short)v,
                    Rotation = _deckData.Rotation,
                    Scale = _deckData.Scale,
                    Position = deckCardPosition
                });
                offset += CardOffsetY;
            }

            // The as cast yields null if the category is not a SpriteCategory, which the check
            // before the sprite swap guards against.
            _spriteCollections = ResourcesSystem.GetCategory("CardSprites") as SpriteCategory;
        }

        public void Update()
        {
            if (!GameLogicSelector.IsModelInitialized)
            {
                return;
            }

            var currentSuit = GameLogicSelector.Model.Trump;

            // With no trump, the icon and count are blanked and the cached suit is forgotten. A
            // later trump then always triggers a sprite swap, even for the same suit.
            if (currentSuit == null)
            {
                _trumpSuit.sprite = null;
                _currentSuit = null;
                CardsCount.text = " ";
            }
            else if (currentSuit != _currentSuit)
            {
                // If sprites are missing, _currentSuit is not updated. This branch then runs again
                // every frame, resetting the trash animation each time.
                if (_spriteCollections != null)
                {
                    _trumpSuit.sprite = _spriteCollections.Get(currentSuit) as Sprite;
                    _currentSuit = currentSuit;
                }
                // On each trump change, the Trump zone's move-to-trash animation is set to
                // _toTrash.
                TrashSystem.Instance.SetMoveAnimation(DurakZoneName.Trump, _toTrash);
            }

            var tableSystem = GameTableSystem.Instance;

            if (GameLogicSelector.Model.Trump != null)
            {
                var deckSize = GetDeckSize();
                CardsCount.text = GetDeckSizeString(deckSize);
                // The suit icon shows only when no card lies in Deck or Trump and the state is
                // GameStarted or PlayerFinished.
                bool shouldActive = (deckSize == 0 && IsTrumpActive(tableSystem.GameState));
                // SetActive is called only on a change of state.
                if (_trumpSuit.gameObject.activeSelf != shouldActive)
                {
                    _trumpSuit.gameObject.SetActive(shouldActive);
                }
            }
            else if (_trumpSuit.gameObject.activeSelf)
            {
                // With no trump in the model, a visible icon stays on during the play states and
                // is hidden otherwise.
                if (!IsTrumpActive(tableSystem.GameState))
                {
                    _trumpSuit.gameObject.SetActive(false);
                }
            }
            var shouldActivateShadows = false;
            // The shadow shows only when the table's count for Deck is positive. A missing Deck
            // entry means it is hidden.
            if (tableSystem.CardsCountInPlaces.ContainsKey(DurakZoneName.Deck))
                shouldActivateShadows = tableSystem.CardsCountInPlaces[DurakZoneName.Deck] > 0;
            if (_deckShadow.activeSelf != shouldActivateShadows)
            {
                _deckShadow.SetActive(shouldActivateShadows);
            }
        }

        private bool IsTrumpActive(MultiplayerGameState state)
        {
            return state == MultiplayerGameState.GameStarted || state == MultiplayerGameState.PlayerFinished;
        }

        private string GetDeckSizeString(int count)
        {
            return (count < MinDeckSizeToDisplay) ? " " : count.ToString();
        }

        private int GetDeckSize()
        {
            // Returns zero when the table system or its array does not exist yet.
            if (GameTableSystem.Instance == null || GameTableSystem.Instance.CardsToPlaces == null)
            {
                return 0;
            }

            var size = 0;
            for(int i = 0; i < GameTableSystem.Instance.CardsToPlaces.Length; i++)
            {
                // Cards lying in Trump count too, so the face-up trump adds one to the number
                // shown.
                if (GameTableSystem.Instance.CardsToPlaces[i] == "Deck" ||
                    GameTableSystem.Instance.CardsToPlaces[i] == "Trump")
                {
                    size++;
                }
            }
            return size;
        }
    }
}
