/*
 * Lays out the local player's hand as slots along a spline layout and animates each slot toward
 * its place. UpdatePlayerHandSubzones drives each update in three steps. InitData drops slots for
 * cards that left the hand and builds or reuses the layout for the current hand size.
 * UpdateCardsTransformsData inserts slots for newly added cards. UpdateZoneController moves each
 * slot's controller. The slot records in ViewSubzones and the controllers in _allZoneController
 * are parallel lists: every insert or removal touches both at the same index. Failures in these
 * steps are reported with a GetAllData snapshot.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Scripts.Logs;
using GameTableCore.Systems;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;


namespace GameTableCore.Components
{
    public class PlayerHandAnimationComponent : MonoBehaviour
    {
        /// <summary>
        /// Its aspect-ratio name selects which padding entries apply in UpdateScreenPadding.
        /// </summary>
        public Camera ActiveCamera;
        
        /// <summary>
        /// PaddingNames, PaddingStart and PaddingEnd are parallel arrays: the name at index k pairs
        /// with the start and end padding at k. Names have the form "&lt;LOD distance with no
        /// decimals&gt;_&lt;camera aspect-ratio name&gt;".
        /// </summary>
        public string[] PaddingNames;

        public float[] PaddingStart;

        public float[] PaddingEnd;

        /// <summary>
        /// Motion passed to every slot controller when a slot moves toward its layout position.
        /// </summary>
        public ProgramAnimation SlotMoveAnimation;
        /// <summary>
        /// Spline layout that supplies per-LOD positions and rotations for slots. Its LodDistances
        /// array is read in step with MovedSplines.
        /// </summary>
        public ProgramAnimation CardPositions;

        /// <summary>
        /// Registered with TrashSystem for the hand zone on every InitData call.
        /// </summary>
        public ProgramAnimation ToTrashAnimation;
        /// <summary>
        /// InPlayerHand names the animation of each new slot. TableSlotToPlayerHand names the one
        /// used when the card comes from a table subzone.
        /// </summary>
        public ProgramAnimation InPlayerHand;
        public ProgramAnimation TableSlotToPlayerHand;

        public bool UpdatePadding;

        /// <summary>
        /// Distance that the slot of the selected card is pushed along that card's right axis.
        /// </summary>
        public float SelectOffset = 5.0f;

        /// <summary>
        /// When false, the layout for a hand size is rebuilt on every update. Awake sets it back to
        /// true whatever the serialized value.
        /// </summary>
        public bool UseCache = true;

        /// <summary>
        /// When set, the next controller pass clears a controller instead of moving it.
        /// </summary>
        private bool _resetPosition;
        /// <summary>
        /// The hand zone's record, shared through ZonesData. Its ViewSubzones hold one slot per
        /// card, in the same order as _allZoneController.
        /// </summary>
        private ZonesData.TransformData _zoneData;
        private List<ProgramAnimationController> _allZoneController;
        /// <summary>
        /// Slot layouts cached by hand size: the entry for n holds n positions and n Euler
        /// rotations.
        /// </summary>
        private Dictionary<int, TwoVectors[]> _сardSlotTransformData;

        /// <summary>
        /// Start and end padding per LOD index, filled once in Awake.
        /// </summary>
        private Dictionary<int, Vector2> _cardPositionOffsetCache;

        // Словарь для соответствия позиции карты на столе и позиции карты в руке
        private Dictionary<string, string> _tableSlotToPlayerHand;

        private void Awake()
        {
            UseCache = true;
            if (ActiveCamera == null)
            {
                Debug.LogError("Camera is not set");
            }
            // Must run before the first layout build, which indexes _cardPositionOffsetCache by
            // LOD index.
            UpdateScreenPadding();
            _zoneData = new ZonesData.TransformData()
            {
                Position = transform.position,
                IsMovebleZone = true
            };

            // Заполняем словарь
            _tableSlotToPlayerHand = new Dictionary<string, string>();
            // Subzone names numbered one to six, plus the unnumbered name, all map to the same
            // table-to-hand animation name.
            for (int i = 1; i <= 6; i++)
            {
                _tableSlotToPlayerHand["TableSubzone" + i] = TableSlotToPlayerHand.name;
            }
            _tableSlotToPlayerHand["TableSubzone"] = TableSlotToPlayerHand.name;
        }

        private void Start()
        {
            // Runs in Start, after Awake has built the record, so the hand zone is registered
            // under GameTableSystem's hand zone name.
            ZonesData.Instance.SetData(GameTableSystem.Instance.PlayerHandZoneName, _zoneData);
        }

        public void UpdatePlayerHandSubzones(Dictionary<int, model.Element> currentCardsInHand, List<int> addedCards, float deltaTime, bool isOneFrame)
        {
            // InitData reports whether any slot was removed. Any removal or addition makes the
            // controller pass clear every controller it reaches instead of moving them on this
            // update.
            bool isClearAnimators = InitData(currentCardsInHand);

            // The entry is normally present because InitData has just built it. If InitData failed
            // before building it, this update does nothing.
            if (_сardSlotTransformData.TryGetValue(currentCardsInHand.Count, out var currentCardsPositions))
            {
                if (addedCards.Count > 0)
                {
                    isClearAnimators = true;
                    UpdateCardsTransformsData(currentCardsInHand, addedCards, currentCardsPositions);
                }

                UpdateZoneController(deltaTime, isOneFrame, currentCardsPositions, isClearAnimators);
            }
        }

        /// <summary>
        /// Prepares the slot lists and the layout for the current hand size. It then removes the
        /// slots whose card is no longer in the hand and returns true if it removed any.
        /// </summary>
        private bool InitData(Dictionary<int, model.Element> currentCardInHand)
        {
            try
            {
                if (_zoneData.ViewSubzones == null)
                {
                    // Created lazily, with capacity for every card place on the table.
                    _zoneData.ViewSubzones = new List<ZonesData.TransformData>(GameTableSystem.Instance.CardsToPlaces.Length);
                }

                if (_allZoneController == null)
                {
                    _allZoneController = new List<ProgramAnimationController>(GameTableSystem.Instance.CardsToPlaces.Length);
                }

                // Builds the layout for the current hand size before the slots are matched against
                // it.
                UpdateCardSlotTransformData(currentCardInHand.Count);
                TrashSystem.Instance.SetMoveAnimation(GameTableSystem.Instance.PlayerHandZoneName, ToTrashAnimation);

                var isClearAnimators = false;
                // Walks backward so that RemoveAt does not shift entries not yet visited. Both
                // lists lose the same index so they stay aligned.
                for (int i = _zoneData.ViewSubzones.Count - 1; i >= 0; i--)
                {
                    if (!currentCardInHand.ContainsKey(_zoneData.ViewSubzones[i].OneCardIndex))
                    {
                        _zoneData.ViewSubzones.RemoveAt(i);
                        _allZoneController.RemoveAt(i);
                        isClearAnimators = true;
                    }
                }

                return isClearAnimators;
            }
            catch (Exception e)
            {
                // On failure the error is reported with table, hand and auth state. False is
                // returned, so the failure alone does not force a clear.
                SyrinoLogger.LogError("PHAC_init_data_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("PHAC_init_data_ex",
                    new JObject
                    {
                        {"exMessage", e.Message},
                        {"exStackTrace", e.StackTrace},
                        {"tableData", GameTableSystem.Instance.AllDataToJson()},
                        {"data", GetAllData()},
                        {"multiplayerState", GameTableSystem.Instance.GameState.ToString()},
                        {"authData", Assets.Scripts.GameTableUI.Systems.AuthCheckSystem.GetDataInfo()}
                    }.ToString(Formatting.None));
                Assets.Scripts.Services.GameRecorder.SendLogForce(e);
            }

            return false;
        }

        /// <summary>
        /// Gives each added card a slot. The card is inserted before the first slot i for which
        /// CardsInHandComparer(card in slot i, new card) is negative, and takes layout position i.
        /// For example, with slots A,B, if comparing A gives 0 or more and comparing B gives a
        /// negative value, the list becomes A,C,B. Otherwise the card is appended at the next free
        /// position. If no position is free, it gets no slot. Slots that shift are not repositioned
        /// here, because the caller clears every controller afterward.
        /// </summary>
        private void UpdateCardsTransformsData(
            Dictionary<int, model.Element> curentCardsInHand,
            List<int> addedCardsIndexes,
            TwoVectors[] currentCardsPositions)
        {
            // Holds the card being processed, so a failure report can name it.
            var index = -1;
            try
            {
                foreach (var id in addedCardsIndexes)
                {
                    index = id;
                    var add = false;
                    if (!curentCardsInHand.ContainsKey(index))
                    {
                        continue;
                    }
                    var curentCard = curentCardsInHand[index];
                    for (int i = 0; i < _zoneData.ViewSubzones.Count; i++)
                    {
                        // Slots whose card left the hand, or whose index lies past the layout's
                        // end, are never chosen as insertion points.
                        if (!curentCardsInHand.ContainsKey(_zoneData.ViewSubzones[i].OneCardIndex) 
                            || currentCardsPositions.Length <= i)
                        {
                            continue;
                        }

                        var prevElement = curentCardsInHand[_zoneData.ViewSubzones[i].OneCardIndex];
                        if (GameTableSystem.Instance.CardsInHandComparer(prevElement, curentCard) < 0)
                        {
                            add = true;
                            ZonesData.TransformData tr = new ZonesData.TransformData
                            {
                                Position = currentCardsPositions[i].Position,
                                Rotation = Quaternion.Euler(currentCardsPositions[i].Rotation),
                                OneCardIndex = (short) index,
                                AnimationName = InPlayerHand.name,
                                AnimationFullNameFrom = _tableSlotToPlayerHand
                            };
                            _zoneData.ViewSubzones.Insert(i, tr);
                            _allZoneController.Insert(i, new ProgramAnimationController(tr));
                            break;
                        }
                    }

                    // Appending needs a free layout position. The new slot takes the position
                    // whose index equals the current slot count.
                    if (!add && currentCardsPositions.Length > _zoneData.ViewSubzones.Count)
                    {
                        ZonesData.TransformData tr = new ZonesData.TransformData
                        {
                            Position = currentCardsPositions[_zoneData.ViewSubzones.Count].Position,
                            Rotation = Quaternion.Euler(currentCardsPositions[_zoneData.ViewSubzones.Count].Rotation),
                            OneCardIndex = (short)index,
                            AnimationName = InPlayerHand.name,
                            AnimationFullNameFrom = _tableSlotToPlayerHand
                        };
                        _zoneData.ViewSubzones.Add(tr);
                        _allZoneController.Add(new ProgramAnimationController(tr));
                    }
                }
            }
            catch (Exception e)
            {
                // Serializes the hand as card key to element text for the failure report.
                var curentCardsInHandJson = new JObject();
                foreach (KeyValuePair<int, model.Element> currentCard in curentCardsInHand)
                {
                    curentCardsInHandJson.Add(currentCard.Key.ToString(), currentCard.Value.ToString());
                }

                SyrinoLogger.LogError("PHAC_update_cards_transforms_data_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("PHAC_update_cards_transforms_data_ex",
                    new JObject
                    {
                        {"exMessage", e.Message},
                        {"exStackTrace", e.StackTrace},
                        {"tableData", GameTableSystem.Instance.AllDataToJson()},
                        {"data", GetAllData()},
                        {"multiplayerState", GameTableSystem.Instance.GameState.ToString()},
                        {"multiplayerData", InstanceBase<MultiplayerModel>.Instance.GetDataState()},
                        {"cardsCountInPlaces",  curentCardsInHandJson},
                        {"cardIndex", index},
                        {"serverTableInputData", GameTableCore.Inputs.ServerTableInput.GetDataInfo()},
                        {"resetData", ResetGameSystem.GetDataInfo()},
                        {"authData", Assets.Scripts.GameTableUI.Systems.AuthCheckSystem.GetDataInfo()}
                    }.ToString(Formatting.None));
                Assets.Scripts.Services.GameRecorder.SendLogForce(e);
            }
        }

        /// <summary>
        /// Advances slot controllers up to the smaller of the layout length and the controller
        /// count. On a clear pass each controller is cleared and not moved. Otherwise each
        /// controller moves toward its layout position and rotation using SlotMoveAnimation, and is
        /// cleared when UpdateTransform returns true.
        /// </summary>
        private void UpdateZoneController(float deltaTime, bool isOneFrame, TwoVectors[] currentCardsPositions, bool isClearAnimators)
        {
            // Captured for the failure report, since the loop may change _resetPosition.
            var resetPositionBegin = _resetPosition;
            var i = -1;
            try
            {
                for (i = 0; i < currentCardsPositions.Length; i++)
                {
                    if (_allZoneController.Count <= i)
                    {
                        break;
                    }

                    // _resetPosition is used up on the first slot that reaches this check, so on
                    // its own it clears only that controller. isClearAnimators clears all of them.
                    if (isClearAnimators || _resetPosition)
                    {
                        _resetPosition = false;
                        _allZoneController[i].Clear();
                        continue;
                    }

                    var newPosition = currentCardsPositions[i].Position;
                    // The selected card's slot is shifted along the card's current right vector.
                    // The length check keeps the index inside CardsTransforms.
                    if (_allZoneController[i].ContainsCardIndex(PlayerInputSystem.SelectedCard)
                        && CardsSystem.Instance.CardsTransforms.Length > PlayerInputSystem.SelectedCard)
                    {
                        var selectedCard = CardsSystem.Instance.CardsTransforms[PlayerInputSystem.SelectedCard];
                        newPosition += selectedCard.right * SelectOffset;
                    }
                    if (_allZoneController[i].UpdateTransform(newPosition,
                            Quaternion.Euler(currentCardsPositions[i].Rotation), isOneFrame, deltaTime, SlotMoveAnimation))
                    {
                        _allZoneController[i].Clear();
                    }
                }
            }
            catch (Exception e)
            {
                SyrinoLogger.LogError("PHAC_update_zone_controller_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("PHAC_update_zone_controller_ex",
                    new JObject
                    {
                        {"exMessage", e.Message},
                        {"exStackTrace", e.StackTrace},
                        {"tableData", GameTableSystem.Instance.AllDataToJson()},
                        {"data", GetAllData()},
                        {"multiplayerState", GameTableSystem.Instance.GameState.ToString()},
                        {"isClearAnimators", isClearAnimators},
                        {"resetPositionBegin", resetPositionBegin},
                        {"_resetPosition", _resetPosition},
                        {"CardsSystem.Instance.CardsTransforms.Length", CardsSystem.Instance.CardsTransforms.Length},
                        {"PlayerInputSystem.SelectedCard", PlayerInputSystem.SelectedCard},
                        {"currentCardsPositions.Length", currentCardsPositions.Length},
                        {"i", i.ToString()},
                        {"authData", Assets.Scripts.GameTableUI.Systems.AuthCheckSystem.GetDataInfo()}
                    }.ToString(Formatting.None));
                Assets.Scripts.Services.GameRecorder.SendLogForce(e);
            }
        }

        /// <summary>
        /// Builds the layout for a hand of curCount cards by sampling CardPositions at evenly
        /// spaced times from 0 to 1. Sampling uses the LOD index chosen for that count, shifted by
        /// that LOD's padding. For example, 3 cards give a step of 0.5 and times 0, 0.5 and 1. With
        /// 1 card the step is infinite, but the only slot is also the last, so it sits at time 1.
        /// With 0 cards the array is empty.
        /// </summary>
        private void UpdateCardSlotTransformData(int curCount)
        {
            if (_сardSlotTransformData == null)
            {
                _сardSlotTransformData = new Dictionary<int, TwoVectors[]>(GameTableSystem.Instance.CardsToPlaces.Length);
            }

            if (!_сardSlotTransformData.ContainsKey(curCount) || !UseCache)
            {
                var transformData = new TwoVectors[curCount];
                var lodDistance = CardPositions.GetLodIndexByDistance(curCount);
                var time = 0f;
                float fixTime = curCount - 1;
                fixTime = curCount == 0 ? 999.99994f : 1f / fixTime;
                for (int i = 0; i < transformData.Length; i++)
                {
                    // The last slot is pinned to exactly 1, so accumulated float steps cannot
                    // leave it short of the spline's end.
                    if (i == transformData.Length - 1)
                    {
                        time = 1;
                    }

                    transformData[i] = new TwoVectors
                    {
                        Position = CardPositions.GetPositionByTimeWithXOffset(
                            time, 
                            lodDistance, 
                            _cardPositionOffsetCache[lodDistance]),
                        Rotation = CardPositions.GetRotateByTime(time, lodDistance)
                    };
                    time += fixTime;
                }

                _сardSlotTransformData[curCount] = transformData;
            }
        }

        /// <summary>
        /// Resolves padding for each LOD index of CardPositions from the serialized name and value
        /// arrays and the camera's aspect-ratio name.
        /// </summary>
        private void UpdateScreenPadding()
        {
            var dictNameToIndex = new Dictionary<string, int>();
            for (int i = 0; i < PaddingNames.Length; i++)
            {
                // A repeated name keeps its last index.
                dictNameToIndex[PaddingNames[i]] = i;
            }

            _cardPositionOffsetCache = new Dictionary<int, Vector2>();
            var activeCameraRatioName = ActiveCamera.GetAspectRatioName();
            for (int i = 0; i < CardPositions.MovedSplines.Length; i++)
            {
                // For example, a LOD distance of 12.4 with ratio name R forms the key "12_R".
                var currentNameInCache = $"{CardPositions.LodDistances[i]:F0}_{activeCameraRatioName}";
                if (dictNameToIndex.ContainsKey(currentNameInCache))
                {
                    _cardPositionOffsetCache[i] = new Vector2(
                        PaddingStart[dictNameToIndex[currentNameInCache]],
                        PaddingEnd[dictNameToIndex[currentNameInCache]]);
                }
                else
                {
                    // LOD indexes with no matching entry get no padding.
                    _cardPositionOffsetCache[i] = Vector2.zero;
                }
            }
        }

        /// <summary>
        /// Drops every slot and controller but keeps the cached layouts and the record's
        /// registration in ZonesData. The null checks let it run before InitData has created the
        /// lists.
        /// </summary>
        public void Reset()
        {
            if (_zoneData != null && _zoneData.ViewSubzones != null)
            {
                _zoneData.ViewSubzones.Clear();
            }
            if (_allZoneController != null)
            {
                _allZoneController.Clear();
            }
        }

        /// <summary>
        /// Builds the diagnostic snapshot for failure reports: cached layout sizes, the card index
        /// in each slot, and the controller count. It needs the layout cache, the slot list and the
        /// controller list to exist.
        /// </summary>
        private JObject GetAllData()
        {
            var result = new JObject();

            var сardSlotTransformDataIndexes = new JArray();
            foreach (var twoVmap in _сardSlotTransformData)
            {
                сardSlotTransformDataIndexes.Add(twoVmap.Key);
            }

            var zoneDataJson = new JObject();
            for (int i = 0; i < _zoneData.ViewSubzones.Count; i++)
            {
                var obj = _zoneData.ViewSubzones[i];
                zoneDataJson.Add(i.ToString(), obj.OneCardIndex);
            }

            JObject allZoneControllerLength;
            allZoneControllerLength = new JObject() { { "Length", _allZoneController.Count } };

            result.Add("сardSlotTransformDataIndexes", сardSlotTransformDataIndexes);
            result.Add("zoneData", zoneDataJson);
            result.Add("allZoneController", allZoneControllerLength);
            return result;
        }

        /// <summary>
        /// One layout slot: a position and a rotation stored as Euler angles, which are converted
        /// with Quaternion.Euler where used.
        /// </summary>
        public class TwoVectors
        {
            public Vector3 Position;
            public Vector3 Rotation;
        }
    }
}
