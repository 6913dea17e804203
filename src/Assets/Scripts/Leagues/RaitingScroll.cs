/*
 * Fills a horizontal strip with the current league's rating entries and centres it on the player's
 * own entry. Start loads the prefabs and subscribes to LeaguesManager.OnEndLeagueChange. Each
 * league change moves the UpdateRatingEvent subscription to the new league and asks it for a
 * rating. When a rating arrives, OnUpdateRaiting refills reused entry views through PoolHelper and
 * places a separator after the third entry. It then centres on the player, or shows filler blocks
 * when the rating is empty. OnEnable requests a fresh rating when the strip is re-enabled after
 * Start.
 */
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Leagues
{
	public class RaitingScroll : MonoBehaviour
	{
		[SerializeField] private Transform _content;
		[SerializeField] private Transform _blick;

		private ViewHolder _holder;

		[SerializeField] private float _lastTimeCall;

		private HorizontalLayoutGroup _layoutGroup;
		private ScrollRect _scroll;
		private GameObject _basePosition;
		private GameObject _separator;

		private int _usersInRaiting;
		private LeagueModel _leagueModel;

		private List<UserRaitingPositionView> _positions = new List<UserRaitingPositionView>();
		private List<Transform> _positionsEmpty = new List<Transform>();
		private RectTransform _emptyBlock;


		private void Start()
		{
			_scroll = GetComponent<ScrollRect>();
			_layoutGroup = _content.GetComponent<HorizontalLayoutGroup>();
			_separator = ResourcesSystem.GetPrefab(new ElementCategory("raiting_holders", "Separator"));
			// Only one separator instance exists; it is moved by sibling index rather than
			// duplicated.
			_separator = Instantiate(_separator, _content);
			_separator.SetActive(false);
			_basePosition = ResourcesSystem.GetPrefab(new ElementCategory("raiting_holders", "UserRaitingPosition"));
			_emptyBlock =
				(RectTransform) ResourcesSystem.GetPrefab(new ElementCategory("raiting_holders", "EmptyBlock")).transform;

			InstanceBase<LeaguesManager>.Instance.OnEndLeagueChange += OnChangeLeague;
			OnChangeLeague();
		}

		private void OnEnable()
		{
			// _separator is null until Start has run, so an enable that comes before Start does
			// nothing.
			if (_separator == null)
			{
				return;
			}

			if (_holder == null)
			{
				_holder = GetComponent<ViewHolder>();
			}

			// Refreshes only when a league is bound, when there were entries or the separator is
			// hidden, and when the holder's visible object reports bottom visibility.
			if (_leagueModel != null && (_usersInRaiting > 0 || !_separator.activeSelf) &&
			    _holder.VisibleObject.GetVisible(TransformHelper.Direction.Bottom))
			{
				_leagueModel.CallUpdateRaiting();
			}
		}

		private void OnDestroy()
		{
			if (LeaguesManager.IsInitialized)
			{
				LeaguesManager.Instance.OnEndLeagueChange -= OnChangeLeague;
			}

			if (_leagueModel != null)
			{
				_leagueModel.UpdateRatingEvent -= OnUpdateRaiting;
			}
		}


		private void OnChangeLeague()
		{
			// Unsubscribing from the old league first keeps the handler attached to exactly one
			// league.
			if (_leagueModel != null)
			{
				_leagueModel.UpdateRatingEvent -= OnUpdateRaiting;
			}

			if (_leagueModel != LeaguesManager.Instance.CurrentLeague)
			{
				_lastTimeCall = 0;
			}

			_leagueModel = LeaguesManager.Instance.CurrentLeague;
			_leagueModel.UpdateRatingEvent += OnUpdateRaiting;
			_leagueModel.CallUpdateRaiting();
		}

		private void OnUpdateRaiting()
		{
			// Returns early when IsDestroy reports this object as destroyed, since the event can
			// still arrive afterwards.
			if (this.IsDestroy())
			{
				return;
			}
			
			var leaguesManager = LeaguesManager.Instance.CurrentLeague;
			if (leaguesManager == null)
			{
				return;
			}

			var betUsers = leaguesManager.Raiting;
			var rankPlayer = leaguesManager.MyRank;


			_scroll.horizontal = betUsers.Count > 0;
			_usersInRaiting = betUsers.Count;
			var i = 0;
			var separatorIndex = 0;

			_separator.SetActive(false);

			RectTransform blockPosition = null;
			while (i < betUsers.Count)
			{
				// GetNextElement returns an entry view and advances i, which is what ends the
				// loop. Inside the loop i is therefore one past the entry being filled, hence
				// betUsers[i - 1].
				var position = PoolHelper.GetNextElement(_positions, _basePosition, ref i, _content, ref separatorIndex);

				var userRaitingInfo = betUsers[i - 1];
				// The player's entry is recognised by matching rank.
				var isUser = userRaitingInfo.Rank == rankPlayer;
				// The first entry (i == 1) and the player's entry get no left shadow.
				position.LeftShadowActive(i != 1 && !isUser);
				position.SetData(userRaitingInfo, isUser);
				if (isUser)
				{
					blockPosition = (RectTransform) position.transform;
				}

				// With four or more users, the separator is shown after the third entry, at the
				// position held in separatorIndex.
				if (i == 3 && betUsers.Count > 3)
				{
					_separator.SetActive(true);
					_separator.transform.SetSiblingIndex(separatorIndex++);
				}
			}

			// Views left over from a longer earlier rating are switched off, both their
			// VisibleObject and themselves.
			for (var j = i; j < _positions.Count; j++)
			{
				var position = _positions[j];
				position.VisibleObject.SetActive(false);

				position.gameObject.SetActive(false);
			}

			if (betUsers.Count > 0)
			{
				Centring(blockPosition);
			}
			else
			{
				ActiveEmpty();
			}
		}


		private void ActiveEmpty()
		{
			_blick.gameObject.SetActive(true);
			var myTransform = (RectTransform)_content;
			var emptySize = _emptyBlock.rect.width;
			if (_positionsEmpty.Count == 0)
			{
				var parent = (RectTransform)transform;
				var parentSize = parent.rect.width;
				// Enough filler to cover the strip plus one block. For example, a 500-wide strip
				// with 120-wide blocks gives ceil(4.17) + 1 = 6. The blocks are created once and
				// only re-enabled afterwards.
				var countEmpty = Mathf.CeilToInt(parentSize / emptySize) + 1;
				for (var i = 0; i < countEmpty; i++)
				{
					_positionsEmpty.Add(Instantiate(_emptyBlock.gameObject, myTransform).transform);
				}
			}

			foreach (var position in _positionsEmpty)
			{
				position.gameObject.SetActive(true);
			}

			_layoutGroup.CalculateLayoutInputHorizontal();
		}


		private void Centring(RectTransform centerTransform)
		{
			_blick.gameObject.SetActive(false);
			var index = 0;
			PoolHelper.DisabeNotUsePool(_positionsEmpty, ref index);
			_layoutGroup.CalculateLayoutInputHorizontal();
			var tempTransform = (RectTransform) _content;
			// If every entry fits in the view or the player is not listed, the content snaps to x
			// = 0. Equals(null) also catches a destroyed Unity object.
			if (((RectTransform) transform).rect.width >= tempTransform.rect.width || centerTransform == null ||
			    centerTransform.Equals(null))
			{
				tempTransform.anchoredPosition = new Vector2(0, tempTransform.anchoredPosition.y);
			}
			else
			{
				// Shifts the content so the player's entry sits at the middle of the view. For
				// example, an entry at x = 900 in a 600-wide view gives x = -900 + 300 = -600.
				tempTransform.anchoredPosition = new Vector2(
					-centerTransform.anchoredPosition.x + ((RectTransform) transform).rect.width / 2,
					tempTransform.anchoredPosition.y);
			}
		}
	}
}
