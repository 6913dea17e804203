/*
 * Drives a swipeable league picker: a drag or an arrow press moves a current slot and a next slot
 * by sampling animation clips at a progress value from 0 to 1, then commits the neighbouring
 * league. Pointer handlers turn horizontal cursor motion into progress and a velocity. On release,
 * TryMoveNext either starts the CompliteMoving coroutine to finish or undo the step, or goes
 * through MoveTo for a forced move. Progress, direction and _leagueIndex are shared by the drag
 * handlers, the coroutine and LateUpdate, which swaps the shown name and bet past the halfway mark
 * and reports the change to LeaguesManager. Chip changes resync the shown league and can queue a
 * NextLeagueDialog.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Leagues;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.NextLeague;
using Assets.Scripts.UI.Views.UIPool;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesUI;

using System;
using System.Collections;
using TMPro;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	/// <summary>
	/// Implements the four drag interfaces so the EventSystem delivers press, begin, drag and end
	/// events to this object.
	/// </summary>
	public class ScrollLeague : UIBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IInitializePotentialDragHandler
	{
		[Serializable]
		public class LeagueChangeEvent : UnityEngine.Events.UnityEvent<LeagueModel> { }

		/// <summary>
		/// The values double as a sign: TryMoveNext multiplies the velocity by (int)_moveDir, and
		/// MoveTo casts ±1 back into a direction; None means no neighbour is targeted yet.
		/// </summary>
		private enum MoveDir
		{
			None = 0,
			Right = 1,
			Left = -1,
		}

		/// <summary>
		/// This is the league the current step moves toward. It throws while no direction is
		/// chosen, so every caller runs only after _moveDir has been set.
		/// </summary>
		public LeagueModel NextLeagueModel
		{
			get
			{
				switch (_moveDir)
				{
					case MoveDir.Left:
						return _left;
					case MoveDir.Right:
						return _right;
				}
				throw new UnityException();
			}
		}

		/// <summary>
		/// A running drag is ended before locking so it settles through TryMoveNext instead of
		/// freezing halfway. A new PointerEventData has button Left by default, so it passes
		/// OnEndDrag's button check.
		/// </summary>
		public void LockChangeLeague(bool isLock)
		{
			if (isLock)
			{
				if (_beginDrug)
				{
					OnEndDrag(new PointerEventData(EventSystem.current));
				}
			}
			_lock = isLock;
		}

		#region Page animations fields
		/// <summary>
		/// Once progress passes this fraction, LateUpdate shows the next league's name and bet, and
		/// TryMoveNext lets a slow release still complete the step.
		/// </summary>
		const float NormalizePositionToNextLeague = 0.5f;
		[SerializeField]
		private RectTransform _content;
		/// <summary>
		/// _beginDrug is true between OnBeginDrag and OnEndDrag; LateUpdate tracks progress only
		/// while it or _autoMoving is set.
		/// </summary>
		bool _beginDrug;
		bool _autoMoving;
		MoveDir _moveDir;
		/// <summary>
		/// Step progress is _leftDist / _totalDist: 0 shows the current league and 1 shows the
		/// neighbour in _moveDir.
		/// </summary>
		float _normalizeMovePosition;
		/// <summary>
		/// Counts the leagues still to pass after the step in progress; MoveTo(3) sets it to 2.
		/// </summary>
		int _nextTo;
		/// <summary>
		/// Holds the width of _content in its local units and is the divisor for progress; it is
		/// read once layout gives a non-zero width.
		/// </summary>
		float _totalDist;
		/// <summary>
		/// Holds the distance covered in the current step, kept positive toward the neighbour
		/// whichever way the move goes.
		/// </summary>
		float _leftDist;
		[SerializeField]
		private AnimationClip _moveRight;
		[SerializeField]
		private AnimationClip _moveLeft;
		[SerializeField]
		private AnimationClip _notMoney;
		[SerializeField]
		private AnimationClip _notMoneyNext;
		[SerializeField]
		private AnimationClip _notMoneyCurrent;
		[SerializeField]
		private AnimationClip _haveMoney;

		/// <summary>
		/// The money clip chosen by SelectNextLeague; it is sampled at the same progress as
		/// _moveClip.
		/// </summary>
		AnimationClip _moneyState;
		AnimationClip _moveClip;
		#endregion
		#region Page elements fields
		int _leagueIndex;
		[SerializeField]
		Sprite _nullLeagueIcon;
		[SerializeField]
		Text _leagueName;
		[SerializeField]
		TextMeshProUGUI _leagueBet;
		[SerializeField]
		TextMeshProUGUI _leagueBetTitle;
		[SerializeField]
		ResourcesImage _nextSlot;
		[SerializeField]
		CanvasGroup _leftArrow;
		[SerializeField]
		CanvasGroup _rightArrow;
		LeagueModel _left;
		LeagueModel _right;
		[SerializeField]
		ResourcesImage _currentSlot;
		LeagueModel _currentLeagueModel;
		/// <summary>
		/// Holds the league whose name and bet are shown; LateUpdate compares against it so the
		/// labels and LeaguesManager update only when the shown league changes.
		/// </summary>
		LeagueModel _tmpLeague;

		#region Page animations fields
		public float Speed;
		/// <summary>
		/// The threshold for the release velocity divided by 5; at or above it a drag finishes the
		/// step regardless of progress.
		/// </summary>
		public float DeltaToDragAuto;
		[SerializeField] float _velocity;
		/// <summary>
		/// Set when a drag interrupts an auto move, so the halfway rule doesn't push that drag
		/// forward on release; cleared when CompliteMoving ends.
		/// </summary>
		bool _returnAutoMoving;
		float _oldPositionCursor;
		float _oldPositionTime;
		/// <summary>
		/// Becomes true once OnDrag has measured a velocity since the press; otherwise OnEndDrag
		/// measures the velocity from the press point.
		/// </summary>
		bool _haveOnDrug;
		public float MaxDrugDelta = 100;
		#endregion
		#endregion
		#region Auto move corutine fields
		/// <summary>
		/// Kept for StopCoroutine, while _startedCorutine keeps the enumerator so OnEnable can
		/// restart it after the object is deactivated.
		/// </summary>
		Coroutine _corutine;
		IEnumerator _startedCorutine;
		private bool _corutineToPause;
		#endregion

		public LeagueChangeEvent OnLeagueChange;

		/// <summary>
		/// Built once by OnChipsChanged and started again on each later call.
		/// </summary>
		private ITask _tryShowNextLeagueDialog;
		private bool _lock;

		/// <summary>
		/// If GetMaxLeague is not above LastMaxLeague, or ContinueGameId is set, only the shown
		/// league is resynced with animation; otherwise a NextLeagueDialog is requested.
		/// </summary>
		private void OnChipsChanged(long chips)
		{
			var maxLeague = InstanceBase<LeaguesManager>.Instance.GetMaxLeague();
			if (maxLeague <= InstanceBase<LeaguesManager>.Instance.LastMaxLeague
				|| string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId) == false)
			{
				ForceUpdateLeague(false);
				return;
			}

			if (_tryShowNextLeagueDialog == null)
			{
				var nav = NavigationController.Instance;
				var nameView = typeof(Views.Lobby.Body.SelectTableActivity).Name;
				// The condition lambda captures nav once, here. It holds only while the lobby is
				// initialized and SelectTableActivity is the current, fully shown view.
				_tryShowNextLeagueDialog = new Task(
					CreateNextLeagueDialog,
					() => 
					InstanceBase<LobbyManager>.IsInitialized && nav != null
						&& nav.CurrentView.MapName == nameView
						&& nav.CurrentView.ViewState == UIView.State.Shown);
			}
			_tryShowNextLeagueDialog.Start();
		}

		private void CreateNextLeagueDialog()
		{
			var nav = NavigationController.Instance;
			var dlgName = typeof(NextLeagueDialog).Name;
			// Skips the dialog when it is already open or already queued in the navigator, so
			// repeated chip changes show it only once.
			if (nav.IsViewActive(dlgName) || nav.IsHaveCommandForView(dlgName))
				return;
			var dlg = UINavigatorData.GetViewByType<NextLeagueDialog>();
			nav.Show(dlg);
		}

		/// <summary>
		/// Cancels any drag or auto move so ForceUpdateLeague starts from rest; the coroutine is
		/// stopped before its handles are cleared.
		/// </summary>
		private void ResetInput()
		{
			_beginDrug = false;
			_normalizeMovePosition = 0;
			_velocity = 0;
			if (_corutine != null)
			{
				StopCoroutine(_corutine);
			}
			_autoMoving = false;
			_startedCorutine = null;
			_corutine = null;
			_corutineToPause = false;
		}

		public void ForceUpdateLeague(bool fast)
		{
			ResetInput();
			// Gives how far the manager's league is from the shown one; for example, shown 2 and
			// manager 4 gives +2, which MoveTo animates when fast is false.
			var moveOffset = InstanceBase<LeaguesManager>.Instance.GetIndexCurentLeague - _leagueIndex;

			if (!fast 
				&& _leagueIndex != -1 
				&& moveOffset != 0)
			{
				MoveTo(moveOffset);
			}
			else
			{
				// On this path the league is set directly with no animation, and the money clip is
				// sampled at time 0 to match whether the current bet is affordable.
				_leagueIndex = InstanceBase<LeaguesManager>.Instance.GetIndexCurentLeague;
				UpdateCurrentLeague(
					_leagueIndex);
				if (PlayerDataStorage.Chips >= _currentLeagueModel.Bet)
				{
					_haveMoney.SampleAnimation(
						gameObject,
						0);
				}
				else
				{
					_notMoneyCurrent.SampleAnimation(
						gameObject,
						0);
				}
				_leagueName.text = _currentLeagueModel.LocalizeName;
				SetBet(_currentLeagueModel.Bet);
				// This handler is re-added on every jump after dropping any earlier copy. OnDestroy removes it.
				InstanceBase<LeaguesManager>.Instance.OnLeagueChange -= LeagueChangeInvoke;
				InstanceBase<LeaguesManager>.Instance.OnLeagueChange += LeagueChangeInvoke;
				// Resets the slot layout before EndChangingLeague ends the change on the manager.
				SetStateToWaitNextMove();

				InstanceBase<LeaguesManager>.Instance.EndChangingLeague();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Unity stops coroutines when an object is deactivated; restarting the kept enumerator
			// resumes the auto move from its last yield.
			if (_corutineToPause 
				&& _startedCorutine != null)
			{
				StartCoroutine(_startedCorutine);
				_corutineToPause = false;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Only an auto move in progress is marked for resuming.
			if (_corutine != null 
				&& _autoMoving)
			{
				_corutineToPause = true;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Unsubscribes only from managers that are still initialized, matching the
			// subscriptions made in Start and ForceUpdateLeague.
			if (InstanceBase<LobbyManager>.IsInitialized)
				InstanceBase<LobbyManager>.Instance.ChipsChanged -= OnChipsChanged;
			if(InstanceBase<LeaguesManager>.IsInitialized)
				InstanceBase<LeaguesManager>.Instance.OnLeagueChange -= LeagueChangeInvoke;
		}

		protected override void Start()
		{
			base.Start();
			// Inside the callback given to LobbyManager.Execute, this subscribes to chip changes,
			// jumps to the stored league without animation, then starts Init.
			InstanceBase<LobbyManager>.Execute(() =>
			{
				InstanceBase<LobbyManager>.Instance.ChipsChanged += OnChipsChanged;
				ForceUpdateLeague(fast: true);
				StartCoroutine(Init());
			});
		}

		IEnumerator Init()
		{
			// Waits until layout gives _content a width, because _totalDist divides drag distance
			// into progress.
			while (Mathf.Approximately(_content.rect.width,
					0))
			{
				yield return null;
			}

			_totalDist = _content.rect.width;
			// Seeds the shown league so LateUpdate reacts only to later changes.
			_tmpLeague = _currentLeagueModel;

			while (NavigationController.Instance.CurrentView == null)
				yield return null;
			// Waits for a current view first, because the dialog condition reads
			// CurrentView.MapName.
			OnChipsChanged(PlayerDataStorage.Chips);

			UpdateLeague();
		}

		protected override void OnTransformParentChanged()
		{
			base.OnTransformParentChanged();
			// The width can change with the new parent, so progress is rescaled against it.
			_totalDist = _content.rect.width;
		}

		/// <summary>
		/// Loads the league at index and its neighbours. At either end the missing neighbour is
		/// LeagueModel.NullValue, and its arrow is hidden and ignores clicks; for example, index 0
		/// hides the left arrow.
		/// </summary>
		private void UpdateCurrentLeague(int index)
		{
			var models = InstanceBase<LeaguesManager>.Instance.LeagueModels;
			_currentLeagueModel = models[index];
			_left = index - 1 >= 0 ?
					models[index - 1]
				: LeagueModel.NullValue;
			_right = index + 1 < models.Count ?
					models[index + 1]
				: LeagueModel.NullValue;
			_leftArrow.alpha = _left.isNull ? 0 : 1;
			_leftArrow.interactable = !_left.isNull;
			_leftArrow.blocksRaycasts = !_left.isNull;
			_rightArrow.alpha = _right.isNull ? 0 : 1;
			_rightArrow.interactable = !_right.isNull;
			_rightArrow.blocksRaycasts = !_right.isNull;
		}

		public void ToLeft()
		{
			MoveTo(-1);
		}

		public void ToRight()
		{
			MoveTo(+1);
		}

		/// <summary>
		/// Starts an animated move of moveOffset leagues; it does nothing for 0 or while locked.
		/// </summary>
		public void MoveTo(int moveOffset)
		{
			if (moveOffset == 0 || _lock)
				return;
			var dir = (MoveDir)(moveOffset > 0 ? 1 : -1);
			if (_autoMoving)
			{
				if (dir == _moveDir)
				{
					var gap = _nextTo + moveOffset;
					if (!ValidateOffset(ref gap))
						return;
				}
				else
				{
					var gap = _nextTo - moveOffset;
					if (!ValidateOffset(ref gap))
						return;
				}
				return;
			}
			else
			{
				// The move covers one league here plus _nextTo more: MoveTo(+3) sets _nextTo to 2,
				// and the coroutine passes three leagues.
				if (!ValidateOffset(ref moveOffset)
					|| moveOffset == 0)
					return;
				_nextTo = Mathf.Abs(moveOffset) - 1;
			}
			// The slots are reset before the direction is set, because SetStateToWaitNextMove
			// clears _moveDir.
			_normalizeMovePosition = 0;
			SetStateToWaitNextMove();
			_moveDir = dir;
			SelectNextLeague();
			// Passing force makes the coroutine run forward whatever the velocity.
			TryMoveNext(true);
		}

		/// <summary>
		/// Clamps offset so _leagueIndex + offset stays inside the list; for example, index 5 of 7
		/// leagues with +4 becomes +1. Returns false when the result equals _nextTo.
		/// </summary>
		private bool ValidateOffset(ref int offset)
		{
			var tmp = _leagueIndex + offset;
			if (tmp < 0)
			{
				offset = Mathf.Abs(tmp);
			}
			else if (tmp >= InstanceBase<LeaguesManager>.Instance.LeagueModels.Count)
			{
				var index = InstanceBase<LeaguesManager>.Instance.LeagueModels.Count - 1;
				offset = index - _leagueIndex;
			}
			return offset != _nextTo;
		}

		/// <summary>
		/// Commits one step in _moveDir and refreshes the neighbours and arrows; the labels are
		/// left to LateUpdate.
		/// </summary>
		private void UpdateCurrentLeagueToNextLeague()
		{
			switch (_moveDir)
			{
				case MoveDir.Right:
					_leagueIndex += 1; break;
				case MoveDir.Left:
					_leagueIndex -= 1; break;
			}
			UpdateCurrentLeague(_leagueIndex);
		}

		private void LeagueChangeInvoke(LeagueModel league)
		{
			OnLeagueChange.Invoke(league);
		}
		#region Drag handling
		/// <summary>
		/// Ignores input unless a left-button drag has begun, the control is active and no auto
		/// move is running.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
			if (!_beginDrug 
				|| eventData.button != PointerEventData.InputButton.Left 
				|| !IsActive()
				|| _autoMoving)
			{
				return;
			}
			
			Vector2 currentPosition;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				_content,
				eventData.position,
				eventData.pressEventCamera,
				out currentPosition
			);
			// The delta is positive when the cursor moves left, which selects the right neighbour;
			// velocity is this delta divided by the time since the last event.
			var posDelta = _oldPositionCursor - currentPosition.x;
			_velocity = posDelta / (Time.time - _oldPositionTime);
			_haveOnDrug = true;
			_oldPositionCursor = currentPosition.x;
			_oldPositionTime = Time.time;
			// The first movement picks the direction, and the next league's icon and clips are
			// loaded only from progress 0.
			if (_moveDir == MoveDir.None)
			{
				SelectNextDir(posDelta);
				if (_moveDir != MoveDir.None
					&& Mathf.Approximately(_normalizeMovePosition, 0))
				{
					SelectNextLeague();
				}
			}
			if (_moveDir != MoveDir.None)
			{
				// Flips the delta for a left move so _leftDist always grows toward the chosen
				// neighbour.
				if (_moveDir == MoveDir.Left)
					posDelta = -posDelta;
				_leftDist += posDelta;
				_normalizeMovePosition = _leftDist / _totalDist;
				UpdateMove();
				// Dragging a full width commits the neighbour and returns to rest, so further
				// dragging starts a new step. Dragging back to 0 clears the direction, so the
				// other side can be chosen.
				if (_normalizeMovePosition >= 1f)
				{
					UpdateCurrentLeagueToNextLeague();
					SetStateToWaitNextMove();
				}
				else if (_normalizeMovePosition <= 0f)
				{
					SetStateToWaitNextMove();
				}
			}
		}

		/// <summary>
		/// Picks a side only if that neighbour exists; otherwise _moveDir is left unchanged.
		/// </summary>
		private void SelectNextDir(float deltaX)
		{
			if (deltaX > 0 && !_right.isNull)
			{
				_moveDir = MoveDir.Right;
			}
			else if (deltaX < 0 && !_left.isNull)
			{
				_moveDir = MoveDir.Left;
			}
			SetSlotPositions();
		}

		/// <summary>
		/// Parks the next slot's parent one full width beside the content, at anchors x 1..2 for
		/// Right and -1..0 for Left. Zero offsets make it the same size as the content; with None
		/// it stays where it is.
		/// </summary>
		private void SetSlotPositions()
		{
			var rectTransform = (RectTransform)_nextSlot.rectTransform.parent;
			switch (_moveDir)
			{
				case MoveDir.Right:
					{
						rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
						rectTransform.anchorMin = Vector2.right;
						rectTransform.anchorMax = new Vector2(2, 1);
						break;
					}
				case MoveDir.Left:
					{
						rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
						rectTransform.anchorMax = Vector2.up;
						rectTransform.anchorMin = Vector2.left;
						break;
					}
			}
		}

		/// <summary>
		/// Loads the neighbour's icon and picks the money clip from whether chips cover the current
		/// and next bets; for example, both covered uses _haveMoney, and only the current one
		/// covered uses _notMoneyNext.
		/// </summary>
		private void SelectNextLeague()
		{
			LeagueModel league = NextLeagueModel;
			_nextSlot.UpdateValue(league.IconId);

			var currentBet = _currentLeagueModel.Bet;
			var nextLeagueBet = league.Bet;
			bool haveMoneyOnCurent = PlayerDataStorage.Chips >= currentBet;
			bool haveMoneyOnNext = PlayerDataStorage.Chips >= nextLeagueBet;
			if (haveMoneyOnCurent && haveMoneyOnNext)
			{
				_moneyState = _haveMoney;
			}
			else if (haveMoneyOnCurent)
			{
				_moneyState = _notMoneyNext;
			}
			else if (haveMoneyOnNext)
			{
				_moneyState = _notMoneyCurrent;
			}
			else
			{
				_moneyState = _notMoney;
			}
			// Sampled at 0 so the slots start in that clip's state before progress is applied.
			_moneyState.SampleAnimation(gameObject, 0);
			switch (_moveDir)
			{
				case MoveDir.Left:
					_moveClip = _moveLeft;
					break;
				case MoveDir.Right:
					_moveClip = _moveRight;
					break;
			}
		}

		/// <summary>
		/// Advances progress each frame: with right true it runs toward the neighbour, with false
		/// back to the current league. Multi-league moves commit each league on the way and restart
		/// from 0.
		/// </summary>
		private IEnumerator CompliteMoving(bool right)
		{
			bool toNext = true;
			while (true)
			{
				yield return null;
				// If _autoMoving is cleared while the coroutine still runs, it stops without
				// committing the step.
				if (!_autoMoving)
				{
					toNext = false;
					break;
				}
				// Extra leagues add speed exponentially: with _nextTo at 2, 150 × 1.5² = 337.5
				// units per frame are added to Speed; the last step runs at Speed alone.
				float speedMod = Speed + (_nextTo > 0 ? 150 * Mathf.Pow(1.5f, _nextTo) : 0);
				if (right)
					_leftDist += speedMod;
				else
					_leftDist -= speedMod;
				_normalizeMovePosition = _leftDist / _totalDist;

				UpdateMove();
				if (right && _normalizeMovePosition >= 1f)
				{
					// On the final step the loop ends, and the commit happens after it.
					if (_nextTo == 0)
					{
						break;
					}
					UpdateCurrentLeagueToNextLeague();
					_nextTo--;
					_leftDist = _normalizeMovePosition = 0f;
					SelectNextLeague();
					SetSlotPositions();
					_currentSlot.UpdateValue(_currentLeagueModel.IconId);
					// The current slot again fills its parent and shows the league just committed,
					// so the next step starts from the same layout.
					var rectTransform = (RectTransform)_currentSlot.rectTransform.parent;
					rectTransform.anchorMax = Vector2.one;
					rectTransform.anchorMin = Vector2.zero;
					rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
					UpdateMove();
				}
				if (!right && _normalizeMovePosition <= 0f)
				{
					toNext = false;
					break;
				}
			}

			// Commits only a forward run that reached its end; a backward run leaves _leagueIndex
			// unchanged.
			if (_autoMoving && toNext)
			{
				UpdateCurrentLeagueToNextLeague();
				_normalizeMovePosition = 0;
			}
			// Clears the auto-move state and ends the change on LeaguesManager whether the move
			// finished forward or back.
			_returnAutoMoving = false;
			DispouseAutoMove();
			InstanceBase<LeaguesManager>.Instance.EndChangingLeague();
		}

		/// <summary>
		/// While dragging or auto moving, the shown league flips at progress 0.5: 0.6 shows
		/// NextLeagueModel and 0.4 shows the current league. LeagueChange is called only on a flip.
		/// </summary>
		private void LateUpdate()
		{
			if (_moveDir == MoveDir.None || (!_autoMoving && !_beginDrug))
				return;

			var league = _normalizeMovePosition > NormalizePositionToNextLeague ? NextLeagueModel : _currentLeagueModel;
			if (league.Equals(_tmpLeague))
				return;
			_tmpLeague = league;
			UpdateLeague();
			InstanceBase<LeaguesManager>.Instance.LeagueChange(league);
		}

		/// <summary>
		/// Also returns true while _totalDist is still 0, before Init has read the width; while
		/// _lock is set it is always false.
		/// </summary>
		public override bool IsActive()
		{
			return !_lock &&
			   (base.IsActive() || Mathf.Approximately(_totalDist, 0));
		}

		/// <summary>
		/// Grabbing during an auto move stops it where it is but keeps its progress and direction,
		/// so the drag continues from there; otherwise the slots are reset to rest.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left 
				|| !IsActive())
			{
				return;
			}
			_beginDrug = true;
			if (_autoMoving)
			{
				StopCoroutine(_corutine);
				DispouseAutoMove();
				_returnAutoMoving = true;
			}
			else
			{
				SetStateToWaitNextMove();
			}
		}

		/// <summary>
		/// Runs on press, before any drag. It stores the press point and time as the base for the
		/// first velocity, and clears _nextTo, which ValidateOffset compares against.
		/// </summary>
		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left
				|| !IsActive())
			{
				return;
			}

			_nextTo = 0;
			_velocity = 0;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				_content,
				eventData.position,
				eventData.pressEventCamera,
				out Vector2 mousePosition
			);
			_oldPositionCursor = mousePosition.x;
			_oldPositionTime = Time.time;
			_haveOnDrug = false;
		}

		/// <summary>
		/// Clears the auto-move flags without stopping any coroutine; callers stop it first or call
		/// this from the coroutine's end.
		/// </summary>
		private void DispouseAutoMove()
		{
			_startedCorutine = null;
			_corutineToPause = false;
			_corutine = null;
            _autoMoving = false;
		}

		/// <summary>
		/// Sets the rest state: progress 0 and no direction. The current slot fills the content
		/// with the current icon, the next slot is parked on the left, and the current league's
		/// money look is applied.
		/// </summary>
		private void SetStateToWaitNextMove()
		{
			_leftDist = 0;
			_normalizeMovePosition = 0;
			_moveDir = MoveDir.None;
			_currentSlot.UpdateValue(_currentLeagueModel.IconId);
			var rectTransform = (RectTransform)_currentSlot.rectTransform.parent;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
			rectTransform = (RectTransform)_nextSlot.rectTransform.parent;
			rectTransform.anchorMax = Vector2.up;
			rectTransform.anchorMin = Vector2.left;
			rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;

			if (PlayerDataStorage.Chips >= _currentLeagueModel.Bet)
			{
				_haveMoney.SampleAnimation(
					gameObject,
					0);
			}
			else
			{
				_notMoneyCurrent.SampleAnimation(
					gameObject,
					0);
			}
		}

		/// <summary>
		/// The title asks for more chips when the bet exceeds the balance; the amount is shortened
		/// by BigNumberToShortString and prefixed with TextMeshPro sprite 0.
		/// </summary>
		private void SetBet(int bet)
		{
			_leagueBetTitle.text = ResourcesService.Translate(
				bet > PlayerDataStorage.Chips ?
				 "BEGIN_GAME_NEED_MONEY"
				 : "BEGIN_GAME_START"
				);
			_leagueBet.text = $"<sprite=0>{BigNumberToShortString.GetCompleteFormattedString(bet.ToString())}";
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// Checks base.IsActive, so _lock doesn't stop a drag from ending.
			if (!_beginDrug 
				|| eventData.button != PointerEventData.InputButton.Left 
				|| !base.IsActive()
				|| _autoMoving)
			{
				return;
			}
			_beginDrug = false;
			Vector2 currentPosition;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				_content,
				eventData.position,
				eventData.pressEventCamera,
				out currentPosition
			);
			// A release with no OnDrag since the press takes its velocity from the press point, so
			// a quick flick can still move.
			if(!_haveOnDrug)
				_velocity = (_oldPositionCursor - currentPosition.x) / (Time.time - _oldPositionTime);
			TryMoveNext();
		}

		/// <summary>
		/// With a direction set, CompliteMoving runs forward if forced, if velocity/5 in that
		/// direction reaches DeltaToDragAuto (600/5 = 120 ≥ 100), or past halfway unless a drag
		/// interrupted an auto move; otherwise it runs back.
		/// </summary>
		private void TryMoveNext(bool force = false)
		{
			if (_moveDir != MoveDir.None)
			{
				_autoMoving = true;
				var velosity = _velocity / 5f;
				var b = force || velosity * (int)_moveDir >= DeltaToDragAuto || (_normalizeMovePosition > NormalizePositionToNextLeague && !_returnAutoMoving);
				_startedCorutine = CompliteMoving(b);
				_corutine = StartCoroutine(_startedCorutine);
			}
			else
			{
				// With no direction yet, a fast enough release picks one from the sign of the
				// velocity and moves one league through MoveTo. If no side is available, the
				// change is ended on LeaguesManager.
				var b = force || Mathf.Abs(_velocity) >= DeltaToDragAuto || (_normalizeMovePosition > NormalizePositionToNextLeague);
				if (b)
				{
					SelectNextDir(_velocity);
					if (_moveDir != MoveDir.None)
					{
						SelectNextLeague();
						switch (_moveDir)
						{
							case MoveDir.Left:
								ToLeft();
								break;
							case MoveDir.Right:
								ToRight();
								break;
						}
					}
					if(_moveDir == MoveDir.None)
					{
						InstanceBase<LeaguesManager>.Instance.EndChangingLeague();
					}
				}
				else
				{
					InstanceBase<LeaguesManager>.Instance.EndChangingLeague();
				}
			}
		}

		/// <summary>
		/// Samples both clips at the same fraction of their lengths: 0.25 of a 2-second clip
		/// samples at 0.5 s. Clamping makes overshoot show the end pose.
		/// </summary>
		private void UpdateMove()
		{
			float normalized0To1 = Mathf.Clamp(_normalizeMovePosition, 0, 1);
			_moveClip.SampleAnimation(gameObject, normalized0To1 * _moveClip.length);
			_moneyState.SampleAnimation(gameObject, normalized0To1 * _moneyState.length);
		}

		private void UpdateLeague()
		{
			var l = _tmpLeague;
			_leagueName.text = l.LocalizeName;
			SetBet(l.Bet);
		}
		#endregion
	}
}
