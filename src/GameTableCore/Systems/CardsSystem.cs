/*
 * Keeps the card GameObjects in step with the table state. Each frame it waits until a card object
 * exists for every entry of GameTableSystem.CardsToPlaces. It then diffs that array (card index to
 * zone name) and CardsName against its own last-applied copies, turns differences into MergeData
 * records, and schedules them on CardsAnimationComponent. Moves not flagged movable go through
 * CardMoveDelaySystem, which can hold them back. A held move is left out of _cardsToPlaces, so the
 * diff produces it again next frame. A size change or a hard-merge request instead snaps every
 * card to the game state in one frame.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameTableCore.Systems;
using gameLogic.durak;
using GameTableCore.Components;
using UnityEngine;
using Zentenex.Helper;
using Debug = UnityEngine.Debug;

namespace GameTableCore.Systems
{
    public class CardsSystem : MonoBehaviour
    {
        /// <summary>
        /// Set true at the start of each scheduling pass. It becomes false when the animation
        /// component rejects a job, or when the delay system refuses a card that is already in
        /// motion.
        /// </summary>
        public static bool IsCardDontMove { get; private set; }
        private const int MaxCardsPoolSize = 52;

        /// <summary>
        /// Assigned in Awake. The last instance to wake wins.
        /// </summary>
        public static CardsSystem Instance;
        public string PlayerHandLayer;
        public string FreeCardLayer;

        public Transform[] CardsTransforms { get { return _cardAnimationComponent.CardsToTransforms; } }
        /// <summary>
        /// Paired by index with SlotsCardMoveDelayValue. Entries beyond the shorter array's length
        /// are ignored.
        /// </summary>
        public string[] SlotsCardMoveDelayName;
        public float[] SlotsCardMoveDelayValue;
        [SerializeField]
        private string[] _tableSubzoneNames;
        public string[] CardsToPlaces { get { return _cardsToPlaces; } }
        public Color PlayerHandPlaceShadowColor = Color.red;
        public Color DefaultShadowColor = Color.black;
        /// <summary>
        /// Zones where a card's shadow is switched off once it moves there.
        /// </summary>
        public string[] DisableShadowSlot;

        [SerializeField]
        private CardMoveDelaySystem _delaySystem;

        /// <summary>
        /// Subzone name to template zone name. It translates a card's current zone before the delay
        /// check.
        /// </summary>
        private Dictionary<String, String> _tableSubzoneNamesCache;
        private Dictionary<String, float> _movementDelayInitialValue;
        private Dictionary<String, float> _currentMovementDelay;
        private Dictionary<String, List<int>> _cardsInMotion;

        private GameTableCore.Components.CardsAnimationComponent _cardAnimationComponent;
        private int _playerHandLayer;
        private int _freeCardLayer;
        
        /// <summary>Contains data for one card animation</summary>
        public class MergeData
        {
            /// <summary>Which card should animate</summary>
            public int CardIndex;

            /// <summary>Element to set on the card.
            /// If null -> the card visual is not changed</summary>
            public model.Element CardName;

            /// <summary>Name of the zone to move the card to</summary>
            public String Destination;
            
            /// <summary>Animation speed one frame or normal</summary>
            public bool IsOneFrame;

            /// <summary>Card lies in a movable zone and may move without delay</summary>
            public bool IsMoveble = false;

            /// <summary>
            /// Color handed to SetCardShadowColor after the record is scheduled.
            /// </summary>
            public Color ShadowColor;
        }
        
        /// <summary>
        /// Created on the first CreateMergeData call with twice the card count, and cleared at the
        /// start of every pass.
        /// </summary>
        private MergeDataPool<MergeData> _mergeDataPool;
        /// <summary>
        /// Last zone applied per card. Entries are null until a move to them is accepted, and the
        /// array is compared with the game state each frame.
        /// </summary>
        private String[] _cardsToPlaces;
        private model.Element[] _cardsToName;
        /// <summary>
        /// Set once a name record has been applied to the card. From then on FindAllMergeData stops
        /// diffing its name until ResetDataToGameState recreates the array.
        /// </summary>
        private bool[] _initialCardsToName;
        /// <summary>
        /// Whether each card's shadow is on. It is updated only when a move with a destination is
        /// accepted.
        /// </summary>
        private bool[] _shadowsEnable;
        private Dictionary<string, bool> _disableShadowSlots;

        private void Awake()
        {
            Instance = this;
            // NameToLayer returns -1 for a layer name that does not exist.
            _playerHandLayer = LayerMask.NameToLayer(PlayerHandLayer);
            _freeCardLayer = LayerMask.NameToLayer(FreeCardLayer);
            _currentMovementDelay = new Dictionary<String, float>();
            _movementDelayInitialValue = new Dictionary<String, float>();
            _cardsInMotion = new Dictionary<string, List<int>>();
            for (int i = 0; i < SlotsCardMoveDelayName.Length && i < SlotsCardMoveDelayValue.Length; i++)
            {
                _movementDelayInitialValue[SlotsCardMoveDelayName[i]] = SlotsCardMoveDelayValue[i];
                _currentMovementDelay[SlotsCardMoveDelayName[i]] = 0;
                // Every delay slot gets a zero timer and an empty in-motion list with room for 36
                // cards.
                _cardsInMotion[SlotsCardMoveDelayName[i]] = new List<int>(36);
            }
            _tableSubzoneNamesCache = new Dictionary<string, string>();
            foreach (var templateToName in _tableSubzoneNames)
            {
                // An entry without a colon throws here. A subzone name listed twice makes Add
                // throw, so names must be unique across entries.
                var templateSplitted = templateToName.Split(':');
                var names = templateSplitted[1].Split(',');
                foreach (var name in names)
                {
                    _tableSubzoneNamesCache.Add(name, templateSplitted[0]);
                }
            }
            
            // If the child or its component is missing, only an error is logged and
            // _cardAnimationComponent stays null.
            var animationComponentTransform = transform.Find("CardsAnimationEntity");
            if (animationComponentTransform != null)
            {
                _cardAnimationComponent = animationComponentTransform.GetComponent<CardsAnimationComponent>();
                if (_cardAnimationComponent == null)
                {
                    Debug.LogError("CardsAnimationComponent in CardsAnimationEntity not found");
                }
                else
                {
                    // Pool size for the card objects the animation component creates.
                    _cardAnimationComponent.InitData(MaxCardsPoolSize);
                }
            }
            else
            {
                Debug.LogError("CardsAnimationEntity not found");
            }

            _disableShadowSlots = new Dictionary<string, bool>();
            foreach (var slot in DisableShadowSlot)
            {
                _disableShadowSlots[slot] = true;
            }
        }
        
        private void Update()
        {
            // Until the pool is full, CreateCards is asked for the table's card count. The frame
            // ends early until that many exist, so nothing is diffed or scheduled against cards
            // that are not there yet.
            if (_cardAnimationComponent.CurentCardCount != MaxCardsPoolSize)
            {
                var nextCount = _cardAnimationComponent.CreateCards(GameTableSystem.Instance.CardsToPlaces.Length);
                if (nextCount < GameTableSystem.Instance.CardsToPlaces.Length)
                    return; // Waiting all cards will create
            }

            // Order matters: ScheduleMergeData consumes the records CreateMergeData filled this
            // frame.
            UpdateSlotDelayTimers();
            CreateMergeData();
            ScheduleMergeData();
        }

        private void UpdateSlotDelayTimers()
        {
            // A name listed twice in SlotsCardMoveDelayName is decremented twice per frame.
            foreach (var currentKey in SlotsCardMoveDelayName)
            {
                if (_currentMovementDelay[currentKey] > float.Epsilon)
                {
                    _currentMovementDelay[currentKey] -= Time.deltaTime;
                }
            }
        }

        private void ScheduleMergeData()
        {
            IsCardDontMove = true;
            if (_mergeDataPool.Length <= 0)
                return;
            
            if (_cardAnimationComponent == null)
            {
                Debug.LogError("CardsAnimationComponent not found");
                return;
            }

            for (int i = 0; i < _mergeDataPool.Length; i++)
            {
                var mergeData = _mergeDataPool.Pool[i];
                // Name records apply the element at once and mark the card as named. They skip the
                // delay check, layer and shadow handling.
                if (mergeData.CardName != null)
                {
                    _cardsToName[mergeData.CardIndex] = mergeData.CardName;
                    _cardAnimationComponent.SetCardToElement(mergeData.CardIndex, mergeData.CardName);
                    _initialCardsToName[mergeData.CardIndex] = true;
                    continue;
                }
                var val = _cardsToPlaces[mergeData.CardIndex];
                // A card never placed has a null zone, read as empty, so a deal into Deck passes
                // the delay system's first check.
                string currentDelay = val == null ? String.Empty : val;
                if (_tableSubzoneNamesCache.ContainsKey(currentDelay))
                {
                    currentDelay = _tableSubzoneNamesCache[currentDelay];
                }
                bool isCardAlreadyInMotion;
                // Movable records bypass the delay check. A refused record leaves _cardsToPlaces
                // unchanged, so it reappears in next frame's diff.
                if (!mergeData.IsMoveble && !_delaySystem.CanCardMove(currentDelay, mergeData.Destination, mergeData.CardIndex, out isCardAlreadyInMotion))
                {
                    // Only a refusal for a card already in motion clears the flag.
                    IsCardDontMove &= !isCardAlreadyInMotion;
                    continue;
                }

                // A card leaving the hand, to any zone other than playerDrag or the hand zone,
                // switches to the free layer before its move is scheduled.
                if (_cardAnimationComponent.CardsToTransforms[mergeData.CardIndex].gameObject.layer == _playerHandLayer
                    && mergeData.Destination != "playerDrag" && mergeData.Destination != GameTableSystem.Instance.PlayerHandZoneName)
                    _cardAnimationComponent.CardsToTransforms[mergeData.CardIndex].gameObject.layer = _freeCardLayer;

                // Captured before scheduling, so a rejected job keeps the card's current shadow
                // state.
                var enableShadow = _shadowsEnable[mergeData.CardIndex];
                if (_cardAnimationComponent.ScheduleMergeJob(mergeData, currentDelay))
                {
                    // Clears the in-motion record so the card is delay-checked as new on its next
                    // move.
                    _delaySystem.CardFinishedMove(mergeData.CardIndex);

                    // A null or empty destination leaves the recorded zone and layer unchanged.
                    if (!string.IsNullOrEmpty(mergeData.Destination))
                    {
                        _cardsToPlaces[mergeData.CardIndex] = mergeData.Destination;
                        if (mergeData.Destination == "playerDrag" || mergeData.Destination == GameTableSystem.Instance.PlayerHandZoneName)
                            _cardAnimationComponent.CardsToTransforms[mergeData.CardIndex].gameObject.layer = _playerHandLayer;
                        else
                            _cardAnimationComponent.CardsToTransforms[mergeData.CardIndex].gameObject.layer = _freeCardLayer;
                        // The shadow turns off when the destination is in DisableShadowSlot and on
                        // otherwise.
                        _shadowsEnable[mergeData.CardIndex] = enableShadow = !_disableShadowSlots.ContainsKey(mergeData.Destination);
                    }
                }
                else
                {
                    // A rejected job leaves _cardsToPlaces unchanged, so the move is retried next
                    // frame.
                    IsCardDontMove = false;
                }
                // Runs for every move record that got past the delay check, whether or not its job
                // was accepted.
                _cardAnimationComponent.SetCardShadowColor(mergeData.CardIndex, enableShadow, mergeData.ShadowColor);
            }
        }

        private void CreateMergeData()
        {
            // These buffers are sized from the table's card count on the first call only. A later
            // size change is handled by ResetDataToGameState.
            if (_mergeDataPool == null)
            {
                _mergeDataPool = new MergeDataPool<MergeData>(GameTableSystem.Instance.CardsToPlaces.Length * 2);
            }
            
            if (_cardsToPlaces == null)
            {
                _cardsToPlaces = new string[GameTableSystem.Instance.CardsToPlaces.Length];
            }

            if (_cardsToName == null)
            {
                _cardsToName = new model.Element[GameTableSystem.Instance.CardsToPlaces.Length];
            }

            if (_initialCardsToName == null)
            {
                _initialCardsToName = new bool[GameTableSystem.Instance.CardsToPlaces.Length];
            }

            if (_shadowsEnable == null)
            {
                _shadowsEnable = new bool[GameTableSystem.Instance.CardsToPlaces.Length];
            }

            _mergeDataPool.Clear();
            // A changed card count or a hard-merge request snaps everything to the game state.
            // Otherwise only differences are queued.
            if (GameTableSystem.Instance.CardsToPlaces.Length != _cardsToPlaces.Length
                || GameTableSystem.Instance.IsHardMergeVisualDataToGameData)
            {
                ResetDataToGameState(GameTableSystem.Instance.CardsToPlaces, GameTableSystem.Instance.CardsName, 
                    GameTableSystem.Instance.IsSetCardsTransformInOneFrame);
                return;
            }

            FindAllMergeData(GameTableSystem.Instance.CardsToPlaces, GameTableSystem.Instance.CardsName, 
                                GameTableSystem.Instance.IsSetCardsTransformInOneFrame);
        }
        
        private void FindAllMergeData(string[] gameState, Dictionary<int, model.Element> cardsState, bool oneFrame)
        {
            // Records are queued from the highest card index down, which is also the order
            // ScheduleMergeData processes them.
            for (int index = gameState.Length - 1; index >= 0; --index)
            {
                // A zone change gives a normal move record, which goes through the delay check.
                if (_cardsToPlaces[index] != gameState[index])
                {
                    var mergeData = _mergeDataPool.GetNext();
                    mergeData.CardIndex = index;
                    mergeData.Destination = gameState[index];
                    mergeData.IsOneFrame = oneFrame;
                    mergeData.CardName = null;
                    mergeData.IsMoveble = false;
                }
                else
                {
                    // A card whose zone is unchanged but movable gets a movable record toward the
                    // same zone every frame. Its shadow is PlayerHandPlaceShadowColor when its
                    // drop type is "player" or the selected card has no actions, and
                    // DefaultShadowColor otherwise.
                    var transformData = ZonesData.Instance.GetData(_cardsToPlaces[index]);
                    if (transformData != null && transformData.IsMovebleZone)
                    {
                        var mergeData = _mergeDataPool.GetNext();
                        mergeData.CardIndex = index;
                        mergeData.Destination = gameState[index];
                        mergeData.IsOneFrame = oneFrame;
                        mergeData.CardName = null;
                        mergeData.IsMoveble = true;
                        string cardDropType;
                        if (PlayerInputSystem.PlayerCanDropData.TryGetValue(index, out cardDropType))
                        {
                            if (cardDropType == "player" || HitZoneSystem.NoActionsForSelectedCard)
                            {
                                mergeData.ShadowColor = PlayerHandPlaceShadowColor;
                            }
                            else
                            {
                                mergeData.ShadowColor = DefaultShadowColor;
                            }
                        }
                        else
                        {
                            mergeData.ShadowColor = DefaultShadowColor;
                        }
                    }
                }

                // Names are diffed only until the first one is applied. Null elements are skipped.
                if (!_initialCardsToName[index] && cardsState.ContainsKey(index))
                {
                    var element = cardsState[index];
                    if (element == null)
                    {
                        continue;
                    }
                    if (!element.Equals(_cardsToName[index]))
                    {
                        var mergeData = _mergeDataPool.GetNext();
                        mergeData.CardIndex = index;
                        mergeData.Destination = null;
                        // Name changes are always applied in one frame with the default shadow.
                        mergeData.IsOneFrame = true;
                        mergeData.CardName = element;
                        mergeData.IsMoveble = false;
                        mergeData.ShadowColor = DefaultShadowColor;
                    }
                }
            }
        }
        
        private void ResetDataToGameState(string[] gameState, Dictionary<int, model.Element> cardsState, bool oneFrame)
        {
            // The recorded zones start as nulls and are refilled only as these records are
            // accepted by the animation component.
            _cardsToPlaces = new string[gameState.Length];
            
            for (int index = 0; index < gameState.Length; ++index)
            {
                // Every card gets a one-frame movable record to its game-state zone, so none is
                // held by the delay system.
                var mergeData = _mergeDataPool.GetNext();
                mergeData.CardIndex = index;
                mergeData.Destination = gameState[index];
                mergeData.IsOneFrame = true;
                mergeData.CardName = null;
                mergeData.IsMoveble = true;
                mergeData.ShadowColor = DefaultShadowColor;
            }

            _initialCardsToName = new bool[gameState.Length];
            // Resize keeps the shadow flags of indices that remain, and new indices start false.
            // The name buffers are recreated empty, so every name gets applied again.
            Array.Resize(ref _shadowsEnable, gameState.Length);
            _cardsToName = new model.Element[gameState.Length];

            // Re-applies every known card name regardless of what was applied before.
            foreach (var cardState in cardsState)
            {
                var mergeData = _mergeDataPool.GetNext();
                mergeData.CardIndex = cardState.Key;
                mergeData.Destination = null;
                mergeData.IsOneFrame = true;
                mergeData.CardName = cardState.Value;
                mergeData.IsMoveble = true;
                mergeData.ShadowColor = DefaultShadowColor;
            }
        }
    }
}
