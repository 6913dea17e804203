/*
 * Animates the table's card zones between layouts taken from TransformStates states named
 * "zonecount<n>". Each zone is a child of this object and holds two card slots. Awake builds one
 * zone record, controller and set of overlay objects per child, and registers each record in
 * ZonesData under the child's name. SheduleMergeJob updates one zone: it refreshes the overlays
 * and the two card indexes, switches layout when the zone count changes, advances the zone's
 * controller and places both slots. SetNewPlayerIds and SetNewMainPlayerIds tell each record which
 * animation to use for cards arriving from a given player.
 */
using System.Collections.Generic;
using Assets.Scripts.GameTableCore.Components.ZonesOnTable;
using UnityEngine;


namespace GameTableCore.Components
{
    public class ZonesOnTableAnimationComponent : MonoBehaviour
    {
        public string AnimationNameFromOpponent = "OpponentTableSlot";

        /// <summary>
        /// Replaced in Awake by this object's children, so CountZone equals the child count once
        /// Awake has run.
        /// </summary>
        public Transform[] SubZone;

        public ProgramAnimation OpponentsToTableZone;
        public ProgramAnimation PlayerToTableZone;
        public ProgramAnimation MoveZone;
        /// <summary>
        /// Rotation given to a zone's first slot. Its Y angle is taken from the zone's current
        /// rotation.
        /// </summary>
        public Vector3 CurrentCardRotation;
        /// <summary>
        /// Yaw offset and position offset of a zone's second slot relative to the first.
        /// </summary>
        public float SubzoneRotationMin;
        public Vector3 SubzonePositionMin;

        public int CountZone
        {
            get { return SubZone.Length; }
        }

        /// <summary>
        /// Per-zone overlay objects, indexed like SubZone.
        /// </summary>
        private GameObject[] _allTransfer;
        private TransferTimeout[] _allTransferTimeout;
        private GameObject[] _allHighlight;

        /// <summary>
        /// Per-zone controllers and zone records, indexed like SubZone. Each controller is built
        /// around its record.
        /// </summary>
        private ProgramAnimationController[] _controllers;
        private ZonesData.TransformData[] _subZoneTrData;

        /// <summary>
        /// Start point of each zone's current move, rewritten whenever the zone count changes.
        /// </summary>
        private Vector3[] _startPositions;
        private Quaternion[] _startRotation;
        private Dictionary<string, int> _zoneNameToIndex;
        /// <summary>
        /// Zone count of the active layout. It starts at 0, so the first call with a nonzero count
        /// sets every start point.
        /// </summary>
        private int _currentAnimationCount;

        private TransformStates _states;
        private bool _initOponents;

        private bool _isActiveTransferZone;

        private void Awake()
        {
            CachedZonesTransform();
        }

        /// <summary>
        /// Each child must contain objects named Transfer, TransferLock (with a TransferTimeout)
        /// and Highlight, or the lookups throw. Each zone record starts at the child's world
        /// transform with two slots whose card index is -1.
        /// </summary>
        private void CachedZonesTransform()
        {
            _states = GetComponent<TransformStates>();
            // Begins in layout state 0, before any zone count is known.
            _states.SetActiveState(0);

            SubZone = new Transform[transform.childCount];
            _subZoneTrData = new ZonesData.TransformData[transform.childCount];
            _startPositions = new Vector3[transform.childCount];
            _startRotation = new Quaternion[transform.childCount];
            _controllers = new ProgramAnimationController[transform.childCount];

            _zoneNameToIndex = new Dictionary<string, int>();

            _allTransfer = new GameObject[transform.childCount];
            _allTransferTimeout = new TransferTimeout[transform.childCount];
            _allHighlight = new GameObject[transform.childCount];
            
            for (int i = 0; i < transform.childCount; i++)
            {
                var currentSubZone = transform.GetChild(i);
                SubZone[i] = currentSubZone;
                _allTransfer[i] = currentSubZone.Find("Transfer").gameObject;
                _allTransferTimeout[i] =
                    currentSubZone.Find("TransferLock").gameObject.GetComponent<TransferTimeout>();
                _allHighlight[i] = currentSubZone.Find("Highlight").gameObject;
                _subZoneTrData[i] = new ZonesData.TransformData
                {
                    Position = currentSubZone.position,
                    Rotation = currentSubZone.rotation,
                    Scale = currentSubZone.lossyScale,
                    IsMovebleZone = true,
                    AnimationName = "tableslots",
                    ViewSubzones = new List<ZonesData.TransformData>(new[]
                    {
                        new ZonesData.TransformData
                        {
                            AnimationName = "tableslots",
                            OneCardIndex = -1
                        },
                        new ZonesData.TransformData
                        {
                            AnimationName = "tableslots",
                            OneCardIndex = -1
                        }
                    })
                };
                // SheduleMergeJob looks zones up by child name. A repeated name maps to the later
                // child, in both this map and ZonesData.
                _zoneNameToIndex[currentSubZone.name] = i;
                _controllers[i] = new ProgramAnimationController(_subZoneTrData[i]);
                ZonesData.Instance.SetData(currentSubZone.name, _subZoneTrData[i]);
            }
        }

        /// <summary>
        /// Returns the controller's result for this zone. Throws if subZoneName is not a child's
        /// name or if cards has fewer than two entries.
        /// </summary>
        internal bool SheduleMergeJob(
            int newSlotCount,
            string subZoneName,
            int[] cards,
            bool isTransfer,
            bool isOneFrame,
            float deltaTime,
            bool isHighlighted,
            float transferTimeout)
        {
            // Registers the hand zone's id on every call, so every record maps it to
            // PlayerToTableZone.
            SetNewMainPlayerIds(GameTableCore.Systems.GameTableSystem.Instance.PlayerHandZoneName);
            var index = _zoneNameToIndex[subZoneName];
            var data = _subZoneTrData[index];
            var viewSubzones = data.ViewSubzones;
            if (isTransfer)
            {
                // The countdown runs only for a transfer with a positive timeout. StartAnimation
                // ignores calls while playing, so repeated calls keep the running countdown rather
                // than restarting it.
                if (transferTimeout > 0)
                    _allTransferTimeout[index].StartAnimation(transferTimeout);
                else
                    _allTransferTimeout[index].StopAndHide();
            }
            else
                _allTransferTimeout[index].StopAndHide();

            _allTransfer[index].SetActive(isTransfer);
            _allHighlight[index].SetActive(isHighlighted);

            // Only ever set here; ClearZonesEffects does nothing until some slot has been shown as
            // a transfer or highlighted.
            _isActiveTransferZone |= isTransfer || isHighlighted;

            // Card indexes are stored as short.
            viewSubzones[0].OneCardIndex = (short) cards[0];
            viewSubzones[1].OneCardIndex = (short) cards[1];

            // Picks the layout named for this count, for example "zonecount3". Unknown counts fall
            // back to state 0.
            var indexState = _states.GetStateIndexByName("zonecount" + newSlotCount);
            if (indexState < 0)
            {
                indexState = 0;
            }

            var stateTransform = _states.StatesDeep[indexState];
            // State positions are offsets from this object's position.
            var newPosition = stateTransform.Datas[index].Position + transform.position;
            var newRotation = stateTransform.Datas[index].Rotation;
            // Must run before the controller update, so the start points match the new layout.
            UpdateCurrrentCount(newSlotCount, stateTransform);

            // Moves in one frame when the zone already starts at its target, as a zone newly added
            // by a larger layout does.
            isOneFrame |= _startPositions[index] == newPosition;

            var updatindComplited = true;
            updatindComplited =
                _controllers[index].UpdateTransform(
                    _startPositions[index], newPosition,
                    _startRotation[index], newRotation,
                    isOneFrame,
                    deltaTime,
                    MoveZone);

            // The zone's first slot and its child transform follow the zone record's position
            // after the controller update.
            viewSubzones[0].Position = data.Position;
            SubZone[index].position = data.Position;

            var currentCardRotation = CurrentCardRotation;
            currentCardRotation.y = data.Rotation.eulerAngles.y;
            data.Rotation = Quaternion.Euler(currentCardRotation);
            viewSubzones[0].Rotation = Quaternion.Euler(currentCardRotation);

            // Both bounds are SubzonePositionMin, so Random.Range returns that value. The second
            // slot therefore sits exactly SubzonePositionMin from the first, turned by
            // SubzoneRotationMin in yaw.
            viewSubzones[1].Position = CreatePositionOffset(SubzonePositionMin, SubzonePositionMin, data.Position);
            viewSubzones[1].Rotation =
                CreateRotationOffset(SubzoneRotationMin, SubzoneRotationMin, Quaternion.Euler(currentCardRotation));
            return updatindComplited;
        }

        /// <summary>
        /// When the zone count changes, resets every zone's start point, clears every controller
        /// and activates the matching layout. For example, growing from 2 to 4 zones, zones 0 and 1
        /// start from where they are, while zones 2 and 3 start at their new targets and so move in
        /// one frame. When shrinking, every zone starts from where it is.
        /// </summary>
        private void UpdateCurrrentCount(int newSlotCount, TransformStateDeep state)
        {
            if (_currentAnimationCount != newSlotCount)
            {
                for (int i = 0; i < SubZone.Length; i++)
                {
                    if (newSlotCount > _currentAnimationCount)
                    {
                        if (i < _currentAnimationCount)
                        {
                            _startPositions[i] = SubZone[i].position;
                            // The start rotation uses the child's local rotation, while targets
                            // come from the layout state.
                            _startRotation[i] = SubZone[i].localRotation;
                        }
                        else
                        {
                            var newPosition = state.Datas[i].Position + transform.position;
                            var newRotation = state.Datas[i].Rotation;
                            _startPositions[i] = newPosition;
                            _startRotation[i] = newRotation;
                        }
                    }
                    else
                    {
                        _startPositions[i] = SubZone[i].position;
                        _startRotation[i] = SubZone[i].localRotation;
                    }

                    _controllers[i].Clear();
                }

                _currentAnimationCount = newSlotCount;
                var indexState = _states.GetStateIndexByName("zonecount" + newSlotCount);
                _states.SetActiveState(indexState < 0 ? 0 : indexState);
            }
        }

        /// <summary>
        /// Adds a random offset drawn separately for each axis between min and max.
        /// </summary>
        private Vector3 CreatePositionOffset(Vector3 min, Vector3 max, Vector3 origin)
        {
            var ofsetX = Random.Range(min.x, max.x);
            var ofsetY = Random.Range(min.y, max.y);
            var ofsetZ = Random.Range(min.z, max.z);
            return origin + new Vector3(ofsetX, ofsetY, ofsetZ);
        }

        /// <summary>
        /// Adds a random yaw between min and max degrees.
        /// </summary>
        private Quaternion CreateRotationOffset(float min, float max, Quaternion rotate)
        {
            var euler = rotate.eulerAngles;
            euler.y += Random.Range(min, max);
            return Quaternion.Euler(euler);
        }

        /// <summary>
        /// Maps an opponent's id to OpponentsToTableZone on every zone record and each of its
        /// slots, creating the maps on first use. Empty ids are ignored. A later call for the same
        /// id, here or in SetNewMainPlayerIds, overwrites the entry.
        /// </summary>
        public void SetNewPlayerIds(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;

            for (var i = 0; i < _subZoneTrData.Length; i++)
            {
                var d = _subZoneTrData[i];
                if (d.AnimationFullNameFrom == null)
                {
                    d.AnimationFullNameFrom = new Dictionary<string, string>();
                }

                d.AnimationFullNameFrom[id] = OpponentsToTableZone.name;

                var viewData = d.ViewSubzones;
                for (var j = 0; j < viewData.Count; j++)
                {
                    var d1 = viewData[j];
                    if (d1.AnimationFullNameFrom == null)
                    {
                        d1.AnimationFullNameFrom = new Dictionary<string, string>();
                    }

                    d1.AnimationFullNameFrom[id] = OpponentsToTableZone.name;
                }
            }
        }
        /// <summary>
        /// Same as SetNewPlayerIds, but maps the id to PlayerToTableZone.
        /// </summary>
        public void SetNewMainPlayerIds(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;

            for (var i = 0; i < _subZoneTrData.Length; i++)
            {
                var d = _subZoneTrData[i];
                if (d.AnimationFullNameFrom == null)
                {
                    d.AnimationFullNameFrom = new Dictionary<string, string>();
                }

                d.AnimationFullNameFrom[id] = PlayerToTableZone.name;

                var viewData = d.ViewSubzones;
                for (var j = 0; j < viewData.Count; j++)
                {
                    var d1 = viewData[j];
                    if (d1.AnimationFullNameFrom == null)
                    {
                        d1.AnimationFullNameFrom = new Dictionary<string, string>();
                    }

                    d1.AnimationFullNameFrom[id] = PlayerToTableZone.name;
                }
            }
        }

        /// <summary>
        /// Hides the transfer and highlight overlays and stops the countdowns of zones from
        /// startIndex to the last zone. A startIndex of 0 covers all zones.
        /// </summary>
        public void ClearZonesEffects(int startIndex)
        {
            if (_isActiveTransferZone)
            {
                for (var i = startIndex; i < _allTransfer.Length; i++)
                {
                    if (_allTransfer[i].activeSelf)
                        _allTransfer[i].SetActive(false);

                    if (_allHighlight[i].activeSelf)
                        _allHighlight[i].SetActive(false);

                    _allTransferTimeout[i].StopAndHide();
                }
            }
        }
    }
}
