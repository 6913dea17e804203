/*
 * Turns the first active touch into selecting, lifting and dropping a hand card, and publishes the
 * result through static dictionaries that are cleared every frame and read by other systems. Each
 * Update lets SetTouchState handle touch phases: it binds a finger to a free drag subzone on Began
 * and writes the final drop zone on release. It then runs InvokeTouch, a three-state machine that
 * selects a card, decides whether to lift it and moves it along the DragOnTable spline. The drag
 * zone and its subzones are registered in ZonesData and changed in place, so their card indices
 * and transforms are shared with whatever draws them.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameTableCore.Helpers;
using GameTableCore.Inputs;
using Assets.Scripts.Helpers.LunarDebugHelper;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Scripts.GameTableUI.Systems;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameTableCore.Systems
{
	public class PlayerInputSystem : MonoBehaviour
	{
		/// <summary>
		/// Stage of the current gesture: None picks the card under the finger, Select waits to see
		/// whether the finger leaves the selection area or slides onto another card, and Move drags
		/// the lifted card across the table.
		/// </summary>
		private enum MoveCardState
		{
			None,
			Select,
			Move
		}

		public const string PlayerDragZoneName = "playerDrag";
		public const string PlayerHandZoneName = "player";
		public const string PlayerSelectCardZoneName = "playerSelection";
		/// <summary>
		/// Number of fingers currently bound to a drag subzone, refreshed at the end of each
		/// Update.
		/// </summary>
		public static int CountDragCard { get; private set; }
		/// <summary>
		/// Metrics of the last finished touch: length, signed angle to the anchor direction and
		/// duration in milliseconds. It is null from Began until the release.
		/// </summary>
		public static TouchInfo TouchInfo { get; private set; }

		/// <summary>
		/// Sibling index of the hand card picked in the current gesture, or -1 when none is picked.
		/// </summary>
		public static int SelectedCard = -1;
		/// <summary>
		/// Reset to -1 at the start of every Update.
		/// </summary>
		public static int ShortTouchCardIndex { get; private set; }

		/// <summary>
		/// Maps a card index to the zone the card should settle in. It is cleared every Update, so
		/// each entry lasts one frame only.
		/// </summary>
		public static Dictionary<int, string> PlayerDropData;
		/// <summary>
		/// Maps a card index to the zone currently under the finger during a drag. It is cleared
		/// every Update, like PlayerDropData.
		/// </summary>
		public static Dictionary<int, string> PlayerCanDropData;
		public Camera RayCastCamera;
		public Vector3 CardSelectedOffset;
		public bool DrawTestRay;
		public float MaxDistanceRaycast = 900;

		/// <summary>
		/// Sets the number of drag subzones and the initial dictionary capacities. It is read in
		/// Awake and Init, so changing it after startup has no effect.
		/// </summary>
		public int MaxCardInDrag = 1;

		public LayerMask LayerHand;
		public LayerMask LayerCard;
		public LayerMask LayerTable;
		public LayerMask LayerTableHand;
		public LayerMask LayerSelected;

		public ProgramAnimation DragOnTable;
		public Vector3 CardInHandPositionOffset;

		/// <summary>
		/// Zone name taken from PlayerCanDropData for the current card. TryGetValue leaves it null
		/// when that card has no entry this frame.
		/// </summary>
		public string LastCanDropZoneName;

		/// <summary>
		/// World point whose screen position gives the reference direction for the TouchInfo angle
		/// and the blue debug line.
		/// </summary>
		[SerializeField] private Transform _cardDirectionAnchor;

		/// <summary>
		/// Delay before the selection may switch to another card under the finger. Awake overwrites
		/// the serialized value with 0.2 seconds.
		/// </summary>
		[SerializeField] private float _changeCardTimeout;
		/// <summary>
		/// Unscaled time after which the selection may switch cards; a release sets it back to 0.
		/// </summary>
		private float _selectNextCardTime;

		/// <summary>
		/// Finger that owns the gesture; -1 lets the next bound finger claim it. InvokeTouch
		/// ignores every other finger.
		/// </summary>
		private int _fingerInMovementId = -1;
		/// <summary>
		/// Card picked in the None state. It is the fallback card when releasing over the table,
		/// and the card that Select lifts or sends back.
		/// </summary>
		private int _prevSelectedCard = -1;

		/// <summary>
		/// Finger id to an index in the drag zone's ViewSubzones; a finger without an entry cannot
		/// move a card.
		/// </summary>
		private Dictionary<int, int> _touchIdToSunzoneIndex;
		private MoveCardState _moveCardState = MoveCardState.None;
		/// <summary>
		/// Drag zone registered in Awake. Each of its subzones holds at most one card through
		/// OneCardIndex, where -1 means empty.
		/// </summary>
		private ZonesData.TransformData _currentTransformData;
		private ZonesData.TransformData _selectTransformData;
		
		private bool _isInitialized;
		/// <summary>
		/// Set when a different card first appears under the finger in Select, so the timeout
		/// starts only once; it is cleared when the same card is under the finger again.
		/// </summary>
		private bool _isTryingToChangeCard;


		private Vector2 _touchPositionBegan;
		private Vector2 _touchPositionEnded;
		private DateTime _touchBeganTime;
		private Texture2D _touchLineTexture;
		private Texture2D _anchorLineTexture;


		private void Awake()
		{
			// Seeds the drag zone from this object's transform, taking the world scale through
			// lossyScale.
			_currentTransformData = new ZonesData.TransformData
			{
				Position = transform.position,
				Rotation = transform.rotation,
				Scale = transform.lossyScale,
				IsMovebleZone = true
			};

			_selectTransformData = new ZonesData.TransformData
			{
				IsMovebleZone = true
			};

			ZonesData.Instance.SetData(PlayerDragZoneName, _currentTransformData);

			PlayerDropData = new Dictionary<int, string>(MaxCardInDrag);
			PlayerCanDropData = new Dictionary<int, string>(MaxCardInDrag);
			_changeCardTimeout = 0.2f;

			_touchIdToSunzoneIndex = new Dictionary<int, int>(MaxCardInDrag);
		}

		/// <summary>
		/// Runs from Update instead of Awake because it needs GameTableSystem.Instance for the hand
		/// zone name, and Update calls it only once that instance exists. It builds one empty drag
		/// subzone per card allowed in a drag, each animating in from the hand with "ToPlayerDrag".
		/// </summary>
		private void Init()
		{
			_currentTransformData.ViewSubzones = new List<ZonesData.TransformData>(MaxCardInDrag);
			_selectTransformData.ViewSubzones = new List<ZonesData.TransformData>(MaxCardInDrag);

			_selectTransformData.AnimationFullNameFrom = new Dictionary<string, string>
			{
				{ GameTableSystem.Instance.PlayerHandZoneName, "PlayerSelection" }
			};

			for (int i = 0; i < MaxCardInDrag; ++i)
			{
				_currentTransformData.ViewSubzones.Add(new ZonesData.TransformData());

				_currentTransformData.ViewSubzones[i].AnimationFullNameFrom = new Dictionary<string, string>
				{
					{ GameTableSystem.Instance.PlayerHandZoneName, "ToPlayerDrag" }
				};
			}

			_isInitialized = true;
		}

		private void Update()
		{
			if (GameTableSystem.Instance == null)
			{
				return;
			}

			if (!_isInitialized)
			{
				Init();
			}

			// Drop results are one-frame events, so they are wiped before the new touch is
			// processed.
			PlayerDropData.Clear();
			PlayerCanDropData.Clear();

			ShortTouchCardIndex = -1;

			Touch[] touches = InputHelper.GetTouches();
			if (GameLogicSelector.GameMode == GameModeType.Multiplayer)
			{
				// If the game is ended, or we are not connected, or we are waiting for continue game data,
				// no card dragging is allowed
				if (GameTableSystem.Instance.GameState == MultiplayerModel.MultiplayerGameState.Ended
				    || !MultiplayerController.Instance.IsConnected
				    || AuthCheckSystem.IsWaitingForContinueGameData)
				{
					// Empties every drag subzone and unbinds the first finger, so no card stays
					// lifted while input is blocked.
					if (_currentTransformData.ViewSubzones.Count > 0)
					{
						for (int i = 0; i < _currentTransformData.ViewSubzones.Count; ++i)
						{
							if (_currentTransformData.ViewSubzones[i].OneCardIndex >= 0)
							{
								_currentTransformData.ViewSubzones[i].OneCardIndex = -1;
							}
						}
					}

					if (touches != null && touches.Length > 0)
					{
						_touchIdToSunzoneIndex.Remove(touches[0].fingerId);
					}

					_fingerInMovementId = -1;
					SelectedCard = -1;
					_prevSelectedCard = -1;
					return;
				}
			}

			// Only touches[0] is handled; any other finger is ignored.
			if (touches != null && touches.Length > 0)
			{
				// Releases return false, so InvokeTouch runs only on Began, Moved and Stationary
				// frames.
				if (SetTouchState(touches[0]))
				{
					InvokeTouch(touches[0]);
				}
			}

			CountDragCard = _touchIdToSunzoneIndex.Count;
		}

		private void OnGUI()
		{
			// Draws only when the debug flag is set and the last touch has distinct, non-zero
			// start and end points.
			if (!LunarInit.NeedToShowTouchInfo || _touchPositionBegan == Vector2.zero || _touchPositionEnded == Vector2.zero || _touchPositionBegan == _touchPositionEnded)
			{
				return;
			}

			// Both textures are 2x2 solid colours, built once and stretched by DrawLine.
			if (_touchLineTexture == null)
			{
				_touchLineTexture = new Texture2D(2, 2, TextureFormat.ARGB4444, false);
				for (var i = 0; i < 2; i++)
				{
					for (var j = 0; j < 2; j++)
					{
						_touchLineTexture.SetPixel(i, j, Color.red);
					}
				}

				_touchLineTexture.Apply(false);
			}

			// Invert converts touch coordinates, which start at the bottom-left, to GUI
			// coordinates, which start at the top-left.
			DrawLine(Invert (_touchPositionBegan), Invert(_touchPositionEnded), _touchLineTexture, 2f);
			var anchorPosition = Camera.main.WorldToScreenPoint (_cardDirectionAnchor.position);

			if (_anchorLineTexture == null)
			{
				_anchorLineTexture = new Texture2D(2, 2, TextureFormat.ARGB4444, false);
				for (var i = 0; i < 2; i++)
				{
					for (var j = 0; j < 2; j++)
					{
						_anchorLineTexture.SetPixel(i, j, Color.blue);
					}
				}

				_anchorLineTexture.Apply(false);
			}

			DrawLine(Invert(_touchPositionBegan), Invert(new Vector2(anchorPosition.x, anchorPosition.y)), _anchorLineTexture, 2f);	
		}

		/// <summary>
		/// Rotates the GUI around start, draws a rect as long as delta and as tall as width, then
		/// rotates back. The factor 57.29578 converts radians to degrees. Because Atan only covers
		/// -90 to 90, 180 is added when the line points left: delta (-3, 3) gives -45, which
		/// becomes 135 degrees.
		/// </summary>
		private void DrawLine(Vector2 start, Vector2 end, Texture2D texture, float width)
		{
			var delta = end - start;

			var angle = 57.29578f * Mathf.Atan(delta.y / delta.x);
			                    
			if (delta.x < 0f)
			{
				angle += 180f;
			}

			// Shifts the rect up by half the width, rounded up, so the line is roughly centred on
			// start.
			var width2 = (int) Mathf.Ceil(width / 2);

			GUIUtility.RotateAroundPivot(angle, start);
			GUI.DrawTexture(new Rect(start.x, start.y - width2, delta.magnitude, width), texture);
			// Undoes the rotation so that later GUI calls are not rotated.
			GUIUtility.RotateAroundPivot(-angle, start);
		}

		/// <summary>
		/// Flips y against the screen height: with a height of 1080, y 100 becomes 980.
		/// </summary>
		private Vector2 Invert(Vector2 position)
		{
			return new Vector2(position.x, Screen.height - position.y);
		}

		/// <summary>
		/// Returns false on release so InvokeTouch is skipped; a release writes the card's
		/// target zone into PlayerDropData.
		/// </summary>
		private bool SetTouchState(Touch touch)
		{
			int selectedSubzoneIndex;
			int oldSelectedSubzoneCardIndex;

			switch (touch.phase)
			{
				case TouchPhase.Began:
					// Start and end are set to the same point, so OnGUI draws nothing until the
					// touch ends somewhere else.
					_touchPositionBegan = touch.position;
					_touchPositionEnded = touch.position;

					TouchInfo = null;
					_moveCardState = MoveCardState.None;
					_touchBeganTime = DateTime.Now;

					// Binds the finger to a subzone that has no card. Because the loop continues,
					// the last empty subzone wins. With no empty subzone the finger stays unbound
					// and cannot drag.
					for (int i = 0; i < _currentTransformData.ViewSubzones.Count; ++i)
					{
						if (_currentTransformData.ViewSubzones[i].OneCardIndex < 0)
						{
							_touchIdToSunzoneIndex[touch.fingerId] = i;
							if (_fingerInMovementId == -1)
							{
								_fingerInMovementId = touch.fingerId;
							}
						}
					}

					break;
				case TouchPhase.Canceled:
				case TouchPhase.Ended:
					_moveCardState = MoveCardState.None;
					_touchPositionEnded = touch.position;

					var offset = touch.position - _touchPositionBegan;
					var touchDistance = Mathf.Sqrt(offset.x * offset.x + offset.y * offset.y);
					var touchDuration = DateTime.Now - _touchBeganTime;
					// The angle is measured between start-to-anchor and start-to-end, both in GUI
					// coordinates, so it tells how far the swipe turned from the direction of the
					// anchor.
					var anchorPosition = Camera.main.WorldToScreenPoint(_cardDirectionAnchor.position);
					var delta2 = Invert(new Vector2(anchorPosition.x, anchorPosition.y)) - Invert(_touchPositionBegan);

					var delta1 = Invert(_touchPositionEnded) - Invert(_touchPositionBegan);
					var angle = AngleBetweenVector2(delta2, delta1);

					TouchInfo = new TouchInfo(touchDistance, angle, touchDuration.TotalMilliseconds, 0, 0);

					if (_touchIdToSunzoneIndex.ContainsKey(touch.fingerId))
					{
						selectedSubzoneIndex = _touchIdToSunzoneIndex[touch.fingerId];
						// The card is read before the subzone is cleared, so it can still be
						// routed after the subzone is freed.
						oldSelectedSubzoneCardIndex = _currentTransformData.ViewSubzones[selectedSubzoneIndex].OneCardIndex;
						_currentTransformData.ViewSubzones[selectedSubzoneIndex].OneCardIndex = -1;
						_touchIdToSunzoneIndex.Remove(touch.fingerId);

						var ray = RayCastCamera.ScreenPointToRay(touch.position);
						RaycastHit hit;
						// Over a table zone the card goes to the hit object's name, falling back
						// to the card picked in None when the subzone held none. Off the table,
						// only a held card is sent back to the hand zone.
						if (Physics.Raycast(ray, out hit, float.MaxValue, LayerTable | LayerTableHand))
						{
							if (oldSelectedSubzoneCardIndex < 0 && _prevSelectedCard >= 0)
							{
								oldSelectedSubzoneCardIndex = _prevSelectedCard;
							}

							if (oldSelectedSubzoneCardIndex >= 0)
							{
								PlayerDropData[oldSelectedSubzoneCardIndex] = hit.transform.name;
							}
						}
						else if(oldSelectedSubzoneCardIndex >= 0)
						{
							PlayerDropData[oldSelectedSubzoneCardIndex] = PlayerHandZoneName;
						}

						// Releases ownership so the next touch can claim the gesture.
						if (_fingerInMovementId == touch.fingerId)
						{
							_fingerInMovementId = -1;
						}
					}

					SelectedCard = -1;
					_prevSelectedCard = -1;
					_selectNextCardTime = 0;

					return false;
				// Moved and Stationary only update the hover target; InvokeTouch moves the card
				// itself.
				case TouchPhase.Moved:
					if (_touchIdToSunzoneIndex.ContainsKey(touch.fingerId))
					{
						selectedSubzoneIndex = _touchIdToSunzoneIndex[touch.fingerId];
						oldSelectedSubzoneCardIndex = _currentTransformData.ViewSubzones[selectedSubzoneIndex].OneCardIndex;

						var ray = RayCastCamera.ScreenPointToRay(touch.position);
						RaycastHit hit;
						if (oldSelectedSubzoneCardIndex >= 0 && Physics.Raycast(ray, out hit, float.MaxValue, LayerTable | LayerTableHand))
						{
							PlayerCanDropData[oldSelectedSubzoneCardIndex] = hit.transform.name;
						}

						// Runs even when no card is held; a missing key leaves LastCanDropZoneName
						// null.
						PlayerCanDropData.TryGetValue(oldSelectedSubzoneCardIndex, out LastCanDropZoneName);
					}
					break;
				case TouchPhase.Stationary:
					if (_touchIdToSunzoneIndex.ContainsKey(touch.fingerId))
					{
						selectedSubzoneIndex = _touchIdToSunzoneIndex[touch.fingerId];
						oldSelectedSubzoneCardIndex = _currentTransformData.ViewSubzones[selectedSubzoneIndex].OneCardIndex;
						var ray = RayCastCamera.ScreenPointToRay(touch.position);
						RaycastHit hit;
						if (oldSelectedSubzoneCardIndex >= 0 && Physics.Raycast(ray, out hit, float.MaxValue, LayerTable | LayerTableHand))
						{
							PlayerCanDropData[oldSelectedSubzoneCardIndex] = hit.transform.name;
						}

						PlayerCanDropData.TryGetValue(oldSelectedSubzoneCardIndex, out LastCanDropZoneName);
					}

					break;
			}

			return true;
		}

		/// <summary>
		/// Returns the signed angle from vec1 to vec2 in degrees, from -180 to 180. Rotating vec1
		/// by 90 degrees counter-clockwise decides the sign: vec1 (1,0) with vec2 (0,1) gives +90,
		/// and with vec2 (0,-1) gives -90.
		/// </summary>
		float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
		{
			Vector2 vec1Rotated90 = new Vector2(-vec1.y, vec1.x);
			float sign = (Vector2.Dot(vec1Rotated90, vec2) < 0) ? -1.0f : 1.0f;
			return Vector2.Angle(vec1, vec2) * sign;
		}

        /// <summary>
        /// Advances the gesture state machine for any touch that is not a release. Only the owning
        /// finger, or any bound finger when no finger owns the gesture, gets through. Nothing
        /// happens while the pointer is over a UI element, and nothing happens when there is no
        /// enabled EventSystem.
        /// </summary>
        private void InvokeTouch(Touch touch)
        {
	        if (_fingerInMovementId != touch.fingerId && _fingerInMovementId != -1)
	        {
		        return;
	        }

	        if (!_touchIdToSunzoneIndex.ContainsKey(touch.fingerId))
	        {
		        return;
	        }

	        int selectedSubzoneIndex = _touchIdToSunzoneIndex[touch.fingerId];
			ZonesData.TransformData currentTransform = _currentTransformData.ViewSubzones[selectedSubzoneIndex];
            Ray ray = RayCastCamera.ScreenPointToRay (touch.position);


            EventSystem eventSystem = EventSystem.current;
            if (eventSystem != null && eventSystem.enabled)
            {
	            var foundedByEventSystem = eventSystem.IsPointerOverGameObject();

	            foundedByEventSystem = eventSystem.IsPointerOverGameObject(touch.fingerId);

	            if (!foundedByEventSystem)
	            {
		            switch (_moveCardState)
		            {
			            case MoveCardState.None:
				            RaycastHit hit;

				            // Picks the hand card hit within 1000 units; its sibling index is the
				            // card index used in every dictionary. The card is routed to the
				            // selection zone, which is placed as a fixed zone 30 units along the
				            // card's right axis with the card's rotation.
				            if (Physics.Raycast(ray, out hit, 1000f, LayerHand))
				            {
					            int siblingIndex = hit.transform.GetSiblingIndex();

					            SelectedCard = siblingIndex;

					            currentTransform.OneCardIndex = (short) siblingIndex;
					            PlayerDropData[siblingIndex] = PlayerSelectCardZoneName;
					            PlayerCanDropData[siblingIndex] = PlayerSelectCardZoneName;
					            PlayerCanDropData.TryGetValue(siblingIndex, out LastCanDropZoneName);

					            _prevSelectedCard = SelectedCard;
					            _moveCardState = MoveCardState.Select;

					            Debug.LogFormat("Time: {0}; noChangeCardTime: {1}", Time.unscaledTime, _selectNextCardTime);

					            ZonesData.Instance.SetData (PlayerSelectCardZoneName, new ZonesData.TransformData
					            {
						            Position = hit.transform.position + hit.transform.right * 30f,
						            Scale = currentTransform.Scale,
						            Rotation = hit.transform.rotation,
						            StaticAnimationName = PlayerSelectCardZoneName,
						            IsMovebleZone = false
					            });
				            }

				            break;
			            case MoveCardState.Select:
				            // The nearest hit on the hand or card layer is the card under the
				            // finger, and any hit on the selected layer means the finger is still
				            // over the selection area. A layer counts only when its single bit
				            // equals the whole mask value.
				            var all = Physics.RaycastAll(ray, 1000f);
				            bool founded = false;
				            Transform nearest = null;
				            float distance = float.MaxValue;

				            foreach (var raycastHit in all)
				            {
					            if (1 << raycastHit.transform.gameObject.layer == LayerHand ||
					                1 << raycastHit.transform.gameObject.layer == LayerCard)
					            {
						            if (raycastHit.distance < distance)
						            {
							            distance = raycastHit.distance;
							            nearest = raycastHit.transform;
						            }
					            }
					            else if (1 << raycastHit.transform.gameObject.layer == LayerSelected)
					            {
						            founded = true;
					            }
				            }

				            // The finger is still over the selection area with no card underneath,
				            // so the picked card is lifted into the drag zone.
				            if (founded)
				            {
					            int selectedCardIndex = _prevSelectedCard;
					            if (nearest == null)
					            {
						            Debug.LogFormat("Nearest card is null: card index {0}", selectedCardIndex);

						            currentTransform.OneCardIndex = (short) selectedCardIndex;
						            PlayerDropData[selectedCardIndex] = PlayerDragZoneName;
						            PlayerCanDropData[selectedCardIndex] = PlayerDragZoneName;
						            PlayerCanDropData.TryGetValue(selectedCardIndex, out LastCanDropZoneName);
						            _moveCardState = MoveCardState.Move;
					            }
					            else
					            {
						            selectedCardIndex = nearest.GetSiblingIndex();
						            // A different card must stay under the finger for
						            // _changeCardTimeout before the selection switches. The state
						            // then returns to None so the next frame selects the new card,
						            // and the old card is sent back to the hand zone.
						            if (_prevSelectedCard != selectedCardIndex)
						            {
							            Debug.LogFormat("Nearest card is different: previous: {0}; new: {1}", _prevSelectedCard, selectedCardIndex);

							            // If we start to try to change the card, store the time when we'll be able to change the card.
							            if (!_isTryingToChangeCard)
							            {
								            _isTryingToChangeCard = true;
								            _selectNextCardTime = Time.unscaledTime + _changeCardTimeout;
							            }

							            if (Time.unscaledTime > _selectNextCardTime)
							            {
								            Debug.Log("Change selected card");

								            _isTryingToChangeCard = true;
								            _moveCardState = MoveCardState.None;

								            currentTransform.OneCardIndex = (short) _prevSelectedCard;
								            PlayerDropData[_prevSelectedCard] = PlayerHandZoneName;
								            PlayerCanDropData[_prevSelectedCard] = PlayerHandZoneName;
								            PlayerCanDropData.TryGetValue(_prevSelectedCard, out LastCanDropZoneName);
							            }
						            }
						            else
						            {
							            Debug.LogFormat("Nearest card is the same: {0}", selectedCardIndex);

							            _isTryingToChangeCard = false;
						            }
					            }
				            }
				            else
				            {
					            // The finger has left the selection area, so the picked card
					            // starts moving and is routed to the drag zone.
					            int selectedCardIndex = _prevSelectedCard;
					            
					            Debug.Log("Start card move: " + selectedCardIndex);

					            _moveCardState = MoveCardState.Move;

					            currentTransform.OneCardIndex = (short) selectedCardIndex;
					            PlayerDropData[selectedCardIndex] = PlayerDragZoneName;
					            PlayerCanDropData[selectedCardIndex] = PlayerDragZoneName;
					            PlayerCanDropData.TryGetValue(selectedCardIndex, out LastCanDropZoneName);
				            }

				            break;
			            case MoveCardState.Move:
				            // Projects the touch onto the table and fits the card to DragOnTable.
				            // z is shifted by the offset and capped at the spline end, and x is
				            // pulled toward 0 by the offset fraction: x 50 with offset 0.1 gives
				            // 45. Height and rotation then come from the spline at the matching
				            // time.
				            if (Physics.Raycast(ray, out hit, float.MaxValue, LayerTable))
				            {
					            var position = hit.point;
					            position.z += CardInHandPositionOffset.z;
					            position.z = Mathf.Min(position.z, DragOnTable.MovedSplines[0].EndPoint.z);
					            position.x -= position.x * CardInHandPositionOffset.x;

					            var t = GetAimationTimeFromPosition(DragOnTable, position);
					            position.y = DragOnTable.MovedSplines[0].GetPoint(t).y;

					            currentTransform.Rotation = Quaternion.Euler(DragOnTable.RotationCurves[0].Evaluate(t));
					            currentTransform.Position = position;
				            }

				            break;
			            default:
				            throw new ArgumentOutOfRangeException();
		            }
	            }
            }
        }

        /// <summary>
        /// Maps a point's z onto the spline's start-to-end z range as a time from 0 to 1: start 0,
        /// end 100 and z 25 give 0.25. Points outside the range give 0. The denominator is kept at
        /// least 0.001 in size, so equal start and end z do not divide by zero.
        /// </summary>
        private float GetAimationTimeFromPosition(ProgramAnimation anim, Vector3 point)
        {
            float t = 0f;
            float startZ = anim.MovedSplines[0].StartPoint.z;
            float endZ = anim.MovedSplines[0].EndPoint.z;
            
			if(point.z >= startZ && point.z <= endZ)
			{
			   var normPos = point.z - startZ;
			   var normEnd = endZ - startZ;
			   normEnd = normEnd < 0f ? Mathf.Min(-0.001f, normEnd) : Mathf.Max(0.001f, normEnd);	
			   t = normPos / normEnd;
			}
            
			if (t < 0f)
			{
				t = 0f;
			}

			if (t > 1f)
			{
				t = 1f;
			}
			
            return t;
        }
    }
}
