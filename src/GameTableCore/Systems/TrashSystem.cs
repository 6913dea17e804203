/*
 * Gathers cards whose target place is this zone into piles made from this transform's child
 * objects. Every frame it compares GameTableSystem's target places with a slot kept for each card.
 * A card newly sent here joins the current pile, is hidden once CardsSystem reports that it
 * arrived, and is detached when it is sent elsewhere. A pile is shown only while it holds cards,
 * and a reset or hard merge rebuilds all piles empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameTableCore.Systems
{
    public class TrashSystem : MonoBehaviour
    {
        /// <summary>
        /// Set to the last instance that ran Awake.
        /// </summary>
        public static TrashSystem Instance;

        [SerializeField] private ProgramAnimation _defToTrash;

        public ProgramAnimation AnimToTrash;

        public string ZoneName;
        public string [] SubzoneAnimationNames;

        private ZonesData.TransformData _transformData;
        private ZonesData.TransformData [] _subzones;
        private GameObject[] _subzoneTransforms;
        /// <summary>
        /// One slot per card index, plus one spare, recording which pile the card is in.
        /// </summary>
        private SlotInfo [] _cardInTrash;
        /// <summary>
        /// Counts the piles that have been started; _nextIndex is the smaller of this count and the
        /// last child index.
        /// </summary>
        private int _count;
        private int _nextIndex;

        private void Awake()
        {
            Instance = this;
            ZonesData.Instance.SetData(ZoneName, transform);
        }

        private void Start()
        {
            ReinitSubzones();
        }

        /// <summary>
        /// Waits until both systems have place arrays. During a reset or hard merge it only
        /// rebuilds the piles and skips matching.
        /// </summary>
        public void Update()
        {
            if (CardsSystem.Instance.CardsToPlaces == null || GameTableSystem.Instance.CardsToPlaces == null)
            {
                return;
            }

            if (ResetGameSystem.NeedToReset ||
                GameTableSystem.Instance.IsHardMergeVisualDataToGameData)
            {
                ReinitSubzones();
                return;
            }

            for (int i = 0; i < GameTableSystem.Instance.CardsToPlaces.Length; ++i)
            {
                var card = _cardInTrash[i];
                var attachedIndex = card.AttachedIndex;
                var cardToPlace = GameTableSystem.Instance.CardsToPlaces[i];

                if (cardToPlace == ZoneName)
                {
                    if (attachedIndex == -1)
                    {
                        // A card newly sent here joins pile _nextIndex. When it is that pile's
                        // first card the counter advances, so the next new card starts the
                        // following pile. With three children, four cards land in piles 0, 1, 2
                        // and 2.
                        card.AttachedIndex = _nextIndex;
                        _subzones[_nextIndex].CardsIndex[i] = true;
                        if (_subzones[_nextIndex].CardsIndex.Count == 1)
                        {
                            TryGetNextZone(1);
                        }
                    }
                    else
                    {
                        // Once CardsSystem also places the card here, the card is hidden by zero
                        // scale and its pile is shown. IsAttachedComplete makes this happen once
                        // per attach.
                        if (CardsSystem.Instance.CardsToPlaces[i] == ZoneName &&
                            card.IsAttachedComplete == false)
                        {
                            card.IsAttachedComplete = true;
                            CardsSystem.Instance.CardsTransforms[i].localScale = Vector3.zero;

                            if (!_subzoneTransforms[attachedIndex].gameObject.activeSelf)
                            {
                                _subzoneTransforms[attachedIndex].SetActive(true);
                            }
                        }
                    }
                }
                else
                {
                    // The card has left the trash, so it is taken off its pile and its slot is
                    // cleared.
                    if (attachedIndex != -1)
                    {
                        RemoveItem(attachedIndex, i);
                        card.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// When removing the card empties the pile, the counter steps back by one and the pile is
        /// hidden.
        /// </summary>
        private void RemoveItem(int index, int cardIndex)
        {
            var subzone = _subzones[index];
            if (subzone.CardsIndex.Remove(cardIndex) && subzone.CardsIndex.Count == 0)
            {
                TryGetNextZone(-1);
                _subzoneTransforms[index].SetActive(false);
            }
        }

        /// <summary>
        /// Caps _nextIndex at the last pile: with four piles and _count at 6, the next index is 3.
        /// </summary>
        private void TryGetNextZone(int offset)
        {
            _count += offset;
            int index = Mathf.Min(_subzones.Length - 1, _count);
            _nextIndex = index;
        }

        /// <summary>
        /// Rebuilds one empty, hidden pile per child at the child's current pose and registers the
        /// piles as the zone's view subzones. It then resets every card slot. Slots are allocated
        /// once, sized from CardsToPlaces on the first call, so GameTableSystem.Instance is needed
        /// by Start.
        /// </summary>
        private void ReinitSubzones()
        {
            _subzones = new ZonesData.TransformData [transform.childCount];
            _subzoneTransforms = new GameObject[transform.childCount];
            _count = 0;
            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform t = transform.GetChild(i);
                t.gameObject.SetActive(false);
                _subzoneTransforms[i] = t.gameObject;
                _subzones[i] = new ZonesData.TransformData
                {
                    Position = t.position,
                    Rotation = t.rotation,
                    CardsIndex = new Dictionary<int, bool>()
                };
            }

            _transformData = ZonesData.Instance.SetData(ZoneName, transform);
            _transformData.ReplaceViewSubzones(_subzones);

            TryGetNextZone(0);

            if (_cardInTrash == null)
            {
                _cardInTrash = new SlotInfo[GameTableSystem.Instance.CardsToPlaces.Length + 1];
                for (int i = 0; i < _cardInTrash.Length; i++)
                {
                    _cardInTrash[i] = new SlotInfo();
                }
            }

            for (int i = 0; i < _cardInTrash.Length; i++)
            {
                _cardInTrash[i].Reset();
            }
        }

        /// <summary>
        /// Sets on every pile the animation used for cards coming from idSource, or _defToTrash
        /// when none is given. Empty ids are ignored, and piles rebuilt later lose these entries.
        /// </summary>
        public void SetMoveAnimation(string idSource, ProgramAnimation animation = null)
        {
            if (string.IsNullOrEmpty(idSource))
            {
                return;
            }

            for (int i = 0; i < _subzones.Length; ++i)
            {
                if (_subzones[i].AnimationFullNameFrom == null)
                {
                    _subzones[i].AnimationFullNameFrom = new Dictionary<string, string>();
                }

                _subzones[i].AnimationFullNameFrom[idSource] = (animation ?? _defToTrash).name;
            }
        }

        /// <summary>
        /// Trash state for one card: AttachedIndex is its pile, or -1 when not attached, and
        /// IsAttachedComplete marks that its arrival was handled.
        /// </summary>
        private class SlotInfo
        {
            public int AttachedIndex;
            public bool IsAttachedComplete;

            public void Reset()
            {
                IsAttachedComplete = false;
                AttachedIndex = -1;
            }
        }
    }
}
