/*
 * Plays the end-of-game results screen as a timed series of animations. ShowResults first sorts
 * the result into one of three cases: the last two places tied, the same prize across the places,
 * or a plain finish. It passes the rows to GameResultPlayersComponent and decides whether the
 * local player gets the winner title. It then walks the serialized offsets in array order, waits
 * on unscaled time for each one, and starts the mapped coroutine without waiting for it to end.
 * Awake must run before ShowResults, because Awake builds the OffsetType-to-coroutine table that
 * ShowResults looks up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Assets.Scripts.PlayerData;
using System;

namespace Assets.Scripts.GameTableUI.Components.EndGame
{
    class GameResultComponent : MonoBehaviour
    {
        [SerializeField] private PlayableDirector _mainPlayableDirector = default;
        [SerializeField] private TimelineAsset _appearingTimeline = default;
        [SerializeField] private TimelineAsset _fadeTimeline = default;
        [SerializeField] private GameResultPlayersComponent _playersComponent = default;
        [SerializeField] private GameResultTitleComponent _winnerTitleComponent = default;
        /// <summary>
        /// Entries are handled in array order and each waits for its own time, so they should be
        /// sorted by ascending time; an entry due earlier than the one before it starts right after
        /// that one.
        /// </summary>
        [SerializeField] private TimelineOffset[] _offsets = default;
        /// <summary>
        /// Matched against the result count. The first entry whose Amount equals the count supplies
        /// the extra delay, and no match means zero.
        /// </summary>
        [SerializeField] private PlayerAmountOffset[] _playersAmountOffset = default;

        private Dictionary<OffsetType, Func<IEnumerator>> _animationActions = default;
        private bool _isCurrentPlayerWinner = default;


        private void Awake()
        {
            // The players' coroutines are bound to the _playersComponent instance here, so that
            // field must be assigned before Awake runs. Every OffsetType value has an entry, so
            // the lookups in ShowResults always find one.
            _animationActions = new Dictionary<OffsetType, Func<IEnumerator>>
            {
                { OffsetType.BackgroundAppearance, StartBackgroundAppearanceAnimation },
                { OffsetType.PlayersAppearance, _playersComponent.StartAppearanceAnimation },
                { OffsetType.WinnerTitleAppearance, StartWinnerTitleAppearanceAnimation },
                { OffsetType.BackgroundFade, StartBackgroundFadeAnimation },
                { OffsetType.PlayersFade, _playersComponent.StartFadeAnimation },
                { OffsetType.WinnerTitleFade, StartWinnerTitleFadeAnimation },
                { OffsetType.Finish, FinishAllAnimation },
            };
        }

        public IEnumerator ShowResults(List<model.FinishedPlayerInfo> result, List<model.Player> players)
        {
            // A tie means the last two entries share a Position, e.g. positions 1 and 1 with two
            // players, or 1, 2, 2 with three.
            bool isDeuce = result.Count >= 2 && result[result.Count - 1].Position == result[result.Count - 2].Position;
            // With more than two entries, this flag survives only if every entry except the last
            // has the same Prize string as the entry before it; the last entry is never compared.
            // E.g. prizes "100", "100", "0" keep it true, while "100", "50", "0" clear it.
            bool isLeaver = result.Count > 2;

            if (isLeaver)
            {
                model.FinishedPlayerInfo result0 = result[0];

                for (int i = 1; i < result.Count - 1; i++)
                {
                    if (result0.Prize != result[i].Prize)
                    {
                        isLeaver = false;
                        break;
                    }
                    else
                        result0 = result[i];
                }
            }

            _playersComponent.SetPlayersData(result, players, isDeuce, isLeaver);

            // Only the local player in first place counts as winner. Because && binds before ||, a
            // shared-prize result always clears the flag, and a two-player tie clears it too.
            _isCurrentPlayerWinner = result[0].Position == 1 && result[0].Id == PlayerDataStorage.PlayerId;

            if (_isCurrentPlayerWinner && isDeuce && result.Count == 2 || isLeaver)
                _isCurrentPlayerWinner = false;

            var startTime = Time.unscaledTime;
            var playersOffsetTime = 0f;
            foreach (PlayerAmountOffset playerAmountOffset in _playersAmountOffset)
            {
                if (playerAmountOffset.Amount == result.Count)
                {
                    playersOffsetTime = playerAmountOffset.Value;
                    break;
                }
            }

            foreach (TimelineOffset timelineOffset in _offsets)
            {
                // Offset values are in hundredths of a second: a Value of 150 plus a player offset
                // of 50 fires 2 seconds after startTime.
                var waitTime = timelineOffset.IsAddPlayersAmoutOffset ?
                    startTime + (timelineOffset.Value + playersOffsetTime) / 100f :
                    startTime + timelineOffset.Value / 100f;

                while (waitTime > Time.unscaledTime)
                    yield return null;

                // The animation runs as its own coroutine, so this loop moves on at once, and
                // ShowResults ends when the last animation has started, not when it has finished.
                StartCoroutine(_animationActions[timelineOffset.Name].Invoke());
            }
        }

        private IEnumerator StartBackgroundAppearanceAnimation()
        {
            _mainPlayableDirector.Play(_appearingTimeline);

            while (_mainPlayableDirector.state == PlayState.Playing)
                yield return null;
        }

        private IEnumerator StartBackgroundFadeAnimation()
        {
            _mainPlayableDirector.Play(_fadeTimeline);

            while (_mainPlayableDirector.state == PlayState.Playing)
                yield return null;
        }

        private IEnumerator StartWinnerTitleAppearanceAnimation()
        {
            // The title object is activated only for the winner; for everyone else both title
            // steps just keep it hidden.
            _winnerTitleComponent.gameObject.SetActive(_isCurrentPlayerWinner);

            if (_isCurrentPlayerWinner)
                yield return _winnerTitleComponent.StartAppearanceAnimation();
        }

        private IEnumerator StartWinnerTitleFadeAnimation()
        {
            _winnerTitleComponent.gameObject.SetActive(_isCurrentPlayerWinner);

            if (_isCurrentPlayerWinner)
                yield return _winnerTitleComponent.StartFadeAnimation();
        }

        private IEnumerator FinishAllAnimation()
        {
            yield break;
        }

        [Serializable]
        private struct TimelineOffset
        {
            [SerializeField] private OffsetType _name;
            /// <summary>
            /// Hundredths of a second after ShowResults starts.
            /// </summary>
            [SerializeField] private float _value;
            /// <summary>
            /// When set, the delay chosen from _playersAmountOffset by result count is added to
            /// Value.
            /// </summary>
            [SerializeField] private bool _isAddPlayersAmoutOffset;
            [SerializeField] private bool _needToWaitEndAnimation;

            public TimelineOffset(OffsetType name, float value, bool needToWaitEndAnimation = false, bool isAddPlayersAmoutOffset = false)
            {
                _name = name;
                _value = value;
                _needToWaitEndAnimation = needToWaitEndAnimation;
                _isAddPlayersAmoutOffset = isAddPlayersAmoutOffset;
            }

            public OffsetType Name => _name;
            public float Value => _value;
            public bool IsAddPlayersAmoutOffset => _isAddPlayersAmoutOffset;
            public bool NeedToWaitEndAnimation => _needToWaitEndAnimation;
        }

        [Serializable]
        private struct PlayerAmountOffset
        {
            [SerializeField] private int _amount;
            [SerializeField] private float _value;

            public PlayerAmountOffset(int amount, float value)
            {
                _amount = amount;
                _value = value;
            }

            public int Amount => _amount;
            public float Value => _value;
        }

        [Serializable]
        private enum OffsetType
        {
            BackgroundAppearance,
            PlayersAppearance,
            WinnerTitleAppearance,
            BackgroundFade,
            PlayersFade,
            WinnerTitleFade,
            Finish,
        }
    }
}
