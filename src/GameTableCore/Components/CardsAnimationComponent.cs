/*
 * Creates card objects from a prefab, moves each one toward a zone with its own
 * ProgramAnimationController, and sets card faces and shadows. InitData must size the per-card
 * arrays before CreateCards fills them; ScheduleMergeJob then advances one card by Time.deltaTime
 * per call and returns true once it has arrived. Each controller writes into the card's
 * ZonesData.TransformData, which ScheduleMergeJob copies onto the real Transform. Sprite and color
 * categories are loaded lazily by SetCardToElement.
 */
using JetBrains.Annotations;
using Zentenex.Helper;
using PrefabsManager = Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



namespace GameTableCore.Components
{

    public class CardsAnimationComponent : MonoBehaviour
    {
        public ProgramAnimationCollections CardAnimationCollections;
        /// <summary>
        /// Replaced by InitData; indexed by card index like every per-card array here.
        /// </summary>
        public Transform[] CardsToTransforms;
        public Image[] CardsShadows;

        public bool AnimLogs = true;

        /// <summary>
        /// One per card, each bound to the TransformData at the same index.
        /// </summary>
        private ProgramAnimationController[] _animators;
        /// <summary>
        /// Pose the controller writes; copied onto the card's Transform after each update and used
        /// as the start of a new move.
        /// </summary>
        private ZonesData.TransformData[] _cardsTransformData;

        /// <summary>
        /// Last destination per card; a different destination restarts the move from the current
        /// pose.
        /// </summary>
        private string[] _animatorsTargetPlace;

        private Vector3[] _animatorsStartPosition;
        private Quaternion[] _animatorsStartRotation;

        [SerializeField]
        private string _categorySprite;
        [SerializeField]
        private string _categoryColors;

        private PrefabsManager.SpriteCategory _spriteCollections;
        private PrefabsManager.ColorCategory _colorCollections;

        /// <summary>
        /// Number of cards created so far, which is also the next free slot.
        /// </summary>
        public int CurentCardCount { get; private set; }




        [SerializeField, CanBeNull]
        private GameObject _cardPrefab;

        private Dictionary<string, string> _test;


        private void Awake()
        {
            CurentCardCount = 0;

        }


        /// <summary>
        /// In test-data mode nothing is loaded, so the collections stay null; SetCardToElement then
        /// calls this again on each use and leaves sprites and colors unchanged.
        /// </summary>
        private void LoadCollections()
        {
            if (Systems.GameTableSystem.Instance.IsTestData)
            {

            }

            else
            {
                // as yields null for a category of another type.
                _spriteCollections = ResourcesSystem.GetCategory(_categorySprite) as PrefabsManager.SpriteCategory;
                _colorCollections = ResourcesSystem.GetCategory(_categoryColors) as PrefabsManager.ColorCategory;
            }
        }


        /// <summary>
        /// Must run before CreateCards; it does not reset CurentCardCount, so CreateCards keeps
        /// counting from its current value.
        /// </summary>
        public void InitData(int count)
        {

            CardsToTransforms = new Transform[count];
            _animators = new ProgramAnimationController[count];

            _animatorsTargetPlace = new string[count];

            _animatorsStartPosition = new Vector3[count];
            _animatorsStartRotation = new Quaternion[count];

            _cardsTransformData = new ZonesData.TransformData[count];

            CardsShadows = new Image[count];
        }

        /// <summary>
        /// Creates up to count cards, stopping when every slot is filled, and returns the total.
        /// With 5 slots and 3 cards, count 4 creates 2 and returns 5.
        /// </summary>
        public int CreateCards(int count)
        {
            Transform prefabTransform = _cardPrefab.transform;

            for (int i = 0; i < count && CurentCardCount < CardsToTransforms.Length; i++)
            {
                Transform tr = Instantiate(_cardPrefab, prefabTransform.position, prefabTransform.localRotation,
                        transform).transform;
                tr.name = "card_" + CurentCardCount;

                CardsToTransforms[CurentCardCount] = tr;
                // The prefab needs a child named "Shadow" with an Image; otherwise this line
                // throws.
                CardsShadows[CurentCardCount] = tr.Find("Shadow").GetComponent<Image>();

                // The spawn pose seeds the controller, so the first move starts from where the
                // card appeared.
                _cardsTransformData[CurentCardCount] = new ZonesData.TransformData();
                _cardsTransformData[CurentCardCount].Position = tr.position;
                _cardsTransformData[CurentCardCount].Rotation = tr.localRotation;

                _animators[CurentCardCount] = new ProgramAnimationController(_cardsTransformData[CurentCardCount]); 
                _animatorsStartPosition[CurentCardCount] = tr.position;
                _animatorsStartRotation[CurentCardCount] = tr.rotation;

                CurentCardCount++;
            }

            return CurentCardCount;
        }


        /// <summary>
        /// Advances one card toward mergeData.Destination and reports whether it is done. True:
        /// index outside the card slots, missing animator, or the controller finished with the card
        /// already at the target. False: no destination, no zone data for it, or still moving.
        /// </summary>
        public bool ScheduleMergeJob(Systems.CardsSystem.MergeData mergeData, string currentPlace)
        {
            if (mergeData.CardIndex >= 0 && mergeData.CardIndex < CardsToTransforms.Length)
            {

                ProgramAnimationController animator = _animators[mergeData.CardIndex];

                // sanity check: animator is not set by any reason 
                if (animator == null)
                {
                    // Returns true, the same as a finished move.
                    Debug.LogError("Animator not set for current card index:" + mergeData.CardIndex);
                    return true;
                }

                if (mergeData.Destination != null)
                {
                    bool animationReset = false;

                    // animation reset means we start new animation with actual position and  rotation of card
                    if (_animatorsTargetPlace[mergeData.CardIndex] != mergeData.Destination)
                    {
                        // reset starting point to actual transform of card
                        animator.Clear();
                        animationReset = true;

                        _animatorsTargetPlace[mergeData.CardIndex] = mergeData.Destination;
                        // The stored pose equals the one last copied to the Transform, so a new
                        // move starts from where the card is now.
                        _animatorsStartPosition[mergeData.CardIndex] = _cardsTransformData[mergeData.CardIndex].Position;
                        _animatorsStartRotation[mergeData.CardIndex] = _cardsTransformData[mergeData.CardIndex].Rotation;
                    }

                    var zImp = ZonesData.Instance.GetData(mergeData.Destination);
                    if (zImp != null)
                    {
                        zImp = zImp.GetSubzoneOrRootByCardIndex(mergeData.CardIndex);

                        var animationName = GetZoneAnimationName(currentPlace, mergeData.Destination, mergeData.CardIndex);
                        var progAnim = CardAnimationCollections.Get(animationName);

                        bool isCorrentTargetPoint = true;
                        // Distance is measured before this call's update, so a card that reaches
                        // the target during this call is reported done only on a later call, once
                        // it starts within 0.1 units.
                        var dist = (CardsToTransforms[mergeData.CardIndex].position - zImp.Position).magnitude;
                        if (dist > 0.1f)
                        {
                            isCorrentTargetPoint = false;
                        }


                        if (animationReset)
                        {
                            // The start sound plays only on the first call of a new move.
                            animator.OnStartMoveSound(progAnim);
                        }

                        // Passes the move's start pose and the zone pose; the controller writes
                        // its result into the card's TransformData.
                        bool result = animator.UpdateTransform(
                            _animatorsStartPosition[mergeData.CardIndex],
                            zImp.Position,

                            _animatorsStartRotation[mergeData.CardIndex],
                            zImp.Rotation,
                            mergeData.IsOneFrame, 
                            Time.deltaTime,
                            progAnim);


                        // Position and rotation are applied in world space, scale as localScale.
                        CardsToTransforms[mergeData.CardIndex].position = _cardsTransformData[mergeData.CardIndex].Position;
                        CardsToTransforms[mergeData.CardIndex].rotation = _cardsTransformData[mergeData.CardIndex].Rotation;
                        CardsToTransforms[mergeData.CardIndex].localScale = _cardsTransformData[mergeData.CardIndex].Scale;

                        bool finalResult = result && isCorrentTargetPoint;

                        if (finalResult)
                        {
                            animator.OnEndMoveSound(progAnim);
                        }

                        return finalResult;
                    }
                }
                else
                {
                    // No destination means no move for this card.
                    return false;
                }
            }
            else
            {
                // An index outside the card slots clears _animatorsTargetPlace only when it is
                // within that array's bounds.
                if (mergeData.CardIndex >= 0 && mergeData.CardIndex < _animatorsTargetPlace.Length)
                {
                    _animatorsTargetPlace[mergeData.CardIndex] = null;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the animation name for a move. Priority: the subzone's StaticAnimationName, then
        /// its AnimationFullNameFrom entry for currentPlace, else a composed name. From "Deck" to
        /// "Hand" this gives "DeckFly" when AnimationName is "Fly" and "DeckHand" when it is empty;
        /// within "Hand" it gives "Fly", or "Hand" when empty. A null currentPlace is treated as
        /// empty in the composed name.
        /// </summary>
        public string GetZoneAnimationName(string currentPlace, string targetPlace, int cardIndex)
        {
            var zImp = ZonesData.Instance.GetData(targetPlace);
            zImp = zImp.GetSubzoneOrRootByCardIndex(cardIndex);
            if (!string.IsNullOrEmpty(zImp.StaticAnimationName))
            {
                return zImp.StaticAnimationName;
            }
            if (zImp.AnimationFullNameFrom != null && zImp.AnimationFullNameFrom.ContainsKey(currentPlace))
            {
                return zImp.AnimationFullNameFrom[currentPlace];
            }

            var currentPlc = currentPlace ?? string.Empty;

            if (!string.IsNullOrEmpty(zImp.AnimationName))
            {
                if (targetPlace != currentPlace)
                {
                    currentPlc += zImp.AnimationName;
                }
                else
                {
                    currentPlc = zImp.AnimationName;
                }
            }
            else if (targetPlace != currentPlace)
            {
                currentPlc += targetPlace;
            }

            return currentPlc;
        }

        /// <summary>
        /// Sets a card's face from its "Value" and "Suit" parameters: TransformStates gets the
        /// value as its active state, then direct children with an Image are updated by name:
        /// "Number" gets the value sprite and suit color, "suit" the suit sprite, "bigimage" the
        /// sprite keyed by value + suit. Indexes outside the card slots are ignored.
        /// </summary>
        public void SetCardToElement(int cardIndex, model.Element cardName)
        {
            if (cardIndex >= 0 && cardIndex < CardsToTransforms.Length)
            {
                // Unity's bool conversion is false for null or destroyed objects, so loading is
                // retried while either is missing.
                if (!_spriteCollections || !_colorCollections)
                {
                    LoadCollections();
                }

                var value = cardName.Parameters["Value"];
                var suit = cardName.Parameters["Suit"];

                Transform root = CardsToTransforms[cardIndex];

                var tstates = root.GetComponent<TransformStates>();
                if (tstates != null)
                {
                    tstates.SetActiveState(value);
                }

                // Only direct children are checked, and names must match in case.
                for (int j = 0; j < root.childCount; j++)
                {
                    var child = root.GetChild(j);
                    var img = child.GetComponent<Image>();
                    if (img != null)
                    {
                        if (child.name == "Number")
                        {
                            if (_spriteCollections)
                            {
                                img.sprite = _spriteCollections.Get(value) as Sprite;
                            }

                            if (_colorCollections)
                            {
                                img.color = _colorCollections.Dictionary[suit];
                            }
                        }

                        if (child.name == "suit")
                        {
                            if (_spriteCollections)
                            {
                                img.sprite = _spriteCollections.Get(suit) as Sprite;
                            }
                        }

                        if (child.name == "bigimage")
                        {
                            if (_spriteCollections)
                            {
                                img.sprite = _spriteCollections.Get(value + suit) as Sprite;
                            }
                        }
                    }


                }
            }

        }

        /// <summary>
        /// Color is set only when showing the shadow; hiding keeps the last color. Indexes outside
        /// the card slots are ignored.
        /// </summary>
        public void SetCardShadowColor(int cardIndex, bool active, Color shadowColor)
        {
            if (cardIndex >= 0 && cardIndex < CardsToTransforms.Length)
            {
                Image img = CardsShadows[cardIndex];

                if (active)
                {
                    img.color = shadowColor;
                }

                img.gameObject.SetActive(active);
            }


        }
    }
}
