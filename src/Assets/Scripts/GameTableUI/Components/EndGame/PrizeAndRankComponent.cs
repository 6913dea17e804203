/*
 * Flies prize and ladder-rank boxes from the table centre to each finished player's seat at the
 * end of a game. GenerateResultSlots resets the state and maps each player id to a zone name;
 * ShowEndGameAnimation, or separate ShowPlayerFinishedAnimation calls, then queue the players.
 * Each call takes a ticket from _resultCompleteNext and waits until _resultComplete reaches that
 * ticket. So the moves play one at a time in call order, spaced by _pauseBeetwenMovement and held
 * back while cards are moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.GameMode;
using Assets.Scripts.Logs;
using Assets.Scripts.Services;
using Assets.Scripts.UI.ReadyComplite;
using Assets.Scripts.UI.Views.Table.FinishGame;
using GameTableCore;
using GameTableCore.Systems;
using GameTableUI.Systems;
using model;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Components.EndGame
{
    class PrizeAndRankComponent : MonoBehaviour
    {
        [SerializeField] private RankPositionWindow _rankPosition;
        /// <summary>
        /// The root-canvas transform, looked up on the first rank move and cached.
        /// </summary>
        [NonSerialized] private RectTransform _rootUI;
        [SerializeField] private Transform _centerContent = default;
        [SerializeField] private Camera _camera2D;
        [SerializeField] private float _pauseBeetwenMovement;
        [SerializeField] private float _movementSpeed;

        private GameObject _baseMoveBet;
        private GameObject _baseMoveRank;

        /// <summary>
        /// Maps player id to zone name, e.g. "abc" to "abc_chipsSlot". Its count also serves as the
        /// number of players when deciding who finished last.
        /// </summary>
        private Dictionary<string, string> _playerResults;
        /// <summary>
        /// Ids already queued, so each player is animated at most once per game.
        /// </summary>
        private List<string> _alreadyFinishedUsers;

        private int _finishedAnimationPlayersCount;
        /// <summary>
        /// The earliest unscaled time at which the next move may start.
        /// </summary>
        private float _nextTime = 0f;
        private const float BetMovementSpeed = 300f;
        /// <summary>
        /// _resultComplete counts queued players that are done, and _resultCompleteNext is the next
        /// ticket to hand out; comparing the two orders the moves.
        /// </summary>
        private int _resultComplete = 0;
        private int _resultCompleteNext = 0;

        private void Awake()
        {
            _alreadyFinishedUsers = new List<string>();
            _baseMoveBet = ResourcesSystem.GetPrefab(new ElementCategory("TablePrefabs", "MoveBet3"));
            _baseMoveRank = ResourcesSystem.GetPrefab(new ElementCategory("TablePrefabs", "MoveRank"));
        }

        public void GenerateResultSlots(List<Player> players)
        {
            // Without a model nothing is reset, and the previous game's state stays in place.
            if (!GameLogicSelector.IsModelInitialized) return;

            if (_alreadyFinishedUsers == null)
            {
                _alreadyFinishedUsers = new List<string>(6);
            }
            else
            {
                _alreadyFinishedUsers.Clear();
            }

            // Tickets and completions restart at zero for the new game.
            _resultComplete = 0;
            _resultCompleteNext = 0;
            if (_playerResults == null)
            {
                _playerResults = new Dictionary<string, string>(players.Count);
            }

            _playerResults.Clear();
            for (var i = 0; i < players.Count; i++)
            {
                Player player = players[i];
                _playerResults[player.Id] = player.Id + "_chipsSlot";
            }
        }

        public IEnumerator ShowEndGameAnimation(List<FinishedPlayerInfo> result)
        {
            for (int i = 0; i < result.Count; i++)
            {
                FinishedPlayerInfo finishedPlayerInfo = result[i];
                yield return ShowPlayerFinishedAnimation(finishedPlayerInfo);
            }

            // Every queued player adds one to _resultComplete when done, early exits included. So
            // this loop waits for every call started for this game, not only the ones above.
            while (_resultComplete != _alreadyFinishedUsers.Count)
            {
                yield return null;
            }
        }

        public IEnumerator ShowPlayerFinishedAnimation(FinishedPlayerInfo finishedPlayerInfo)
        {
            string playerId = finishedPlayerInfo.Id;
            // A repeat call for the same player ends at once without taking a ticket.
            if (_alreadyFinishedUsers.Contains(playerId))
                yield break;

            _alreadyFinishedUsers.Add(playerId);
            var wait = _resultCompleteNext;
            _resultCompleteNext++;

            var c = GameTableSystem.Instance.MaxPlayerCount;
            // Players in the last two places get no prize move: with 6 seats, positions 5 and 6
            // give 1 and 0. The local player there still gets the chip refresh and the rank
            // update, but the rank box does not fly.
            var endPosition = c - finishedPlayerInfo.Position;

            if (endPosition < 2)
            {
                if (playerId == Scripts.PlayerData.PlayerDataStorage.PlayerId)
                {
                    TableUISystem.Instance.GameChips.Set(Scripts.PlayerData.PlayerDataStorage.Chips);
                    yield return PlayMoveRankAnimation(finishedPlayerInfo, false);
                }

                // Counted as done without waiting for earlier tickets.
                _resultComplete++;
                yield break;
            }

            // Waits until the pause has passed, the cards have stopped, and every earlier ticket
            // has finished.
            while (_nextTime > Time.unscaledTime || !CardsSystem.IsCardDontMove || wait > _resultComplete)
                yield return null;

            // Moves _nextTime one pause past now, or one pause past the pending time if that is
            // still ahead.
            if (_nextTime > Time.unscaledTime)
                _nextTime += _pauseBeetwenMovement;
            else
                _nextTime = Time.unscaledTime + _pauseBeetwenMovement;

            yield return PlayMoveBetAnimation(finishedPlayerInfo);

            // The local player's rank box follows after a further pause once the prize box lands.
            if (playerId == Scripts.PlayerData.PlayerDataStorage.PlayerId)
            {
                while (Time.unscaledTime < _nextTime)
                {
                    yield return null;
                }
                _nextTime += _pauseBeetwenMovement;
                yield return PlayMoveRankAnimation(finishedPlayerInfo, true);
            }

            _resultComplete++;
        }

        private IEnumerator PlayMoveBetAnimation(FinishedPlayerInfo result)
        {
            // Without a camera nothing flies, and the caller still counts the player as done.
            if (_camera2D == null) yield break;
            var id = result.Id;
            if (_playerResults.ContainsKey(id))
            {
                var slotName = _playerResults[id];
                var prize = 0;
                int.TryParse(result.Prize, out prize);

                // Everyone except the last place also gets the room bet: prize "200", bet 100,
                // position 1 of 4 slots gives the reward string "+300".
                if (result.Position != _playerResults.Count)
                {
                    prize += Scripts.PlayerData.PlayerDataStorage.CurrentRoom.Bet;
                }

                var reward = prize > 0 ? "+" + prize : prize.ToString();

                // Other players' zone positions are treated as viewport coordinates and converted
                // to world space; the local player's position is used as stored.
                var to = ZonesData.Instance.GetData(slotName).Position;

                if (id != Scripts.PlayerData.PlayerDataStorage.PlayerId) to = _camera2D.ViewportToWorldPoint(to);

                var moveBlock = Instantiate(_baseMoveBet, _centerContent);
                var move = moveBlock.GetComponent<UserBetViewBox>();
                move.transform.localScale = Vector3.one * 0.8f;
                move.SetValue(BigNumberToShortString.GetCompleteFormattedString(reward), true);

                yield return null; //для того, чтобы сработал rectBet.rect.width

                var sizeTr = (RectTransform) move.transform.GetChild(0);

                Canvas rootCanvas = _centerContent.GetComponentInParent<Canvas>().rootCanvas;
                var rectCanvas = (RectTransform) rootCanvas.transform;

                // Keeps the box inside the canvas. If the box's right edge passes a point 10 units
                // short of the canvas corner, the target moves left by the overflow; e.g. an edge
                // at 6.0 against a limit of 5.8 moves to.x left by 0.2.
                var rightSizeTr = to.x + sizeTr.rect.width * sizeTr.lossyScale.x / 2;
                var rightCanvas = TransformHelper.GetCorner(rectCanvas, TransformHelper.Direction.Right).x - 10;

                var dif = rightSizeTr - rightCanvas;

                if (dif > 0)
                {
                    to.x -= dif;
                }

                to.z = rectCanvas.position.z;

                var isMoving = true;
                move
                    .Init(BetMovementSpeed, () =>
                    {
                        // Parsing accepts the leading "+", so only a positive prize refreshes the
                        // local player's chip counter once the box lands.
                        isMoving = false;
                        if (result.Id == Scripts.PlayerData.PlayerDataStorage.PlayerId)
                        {
                            if (int.TryParse(reward, out var outPrice))
                            {
                                if (outPrice > 0 )
                                    TableUISystem.Instance.GameChips.Set(Scripts.PlayerData.PlayerDataStorage.Chips);
                            }
                            
                        }
                    }, _centerContent.position, to, waitMoveTime: _pauseBeetwenMovement);
                move.Run();
                while (isMoving)
                    yield return null;
            }
            else
            {
                var error = string.Format("EndGameLogic:: not found player by id: \"{0}\"", id);
                // An id missing from the slot map is only logged, and no box is created.
                SyrinoLogger.LogError(error);
            }
        }

        private IEnumerator PlayMoveRankAnimation(FinishedPlayerInfo result, bool needMove)
        {
            if (_camera2D == null) yield break;

            var id = result.Id;
            if (_playerResults.ContainsKey(id))
            {
                // E.g. a LadderDelta of 30 becomes "+30", and -15 stays "-15".
                var resultReward = result.LadderDelta;
                var reward = resultReward > 0 ? "+" + resultReward : resultReward.ToString();
                var slotName = _playerResults[id];

                if (id == Scripts.PlayerData.PlayerDataStorage.PlayerId)
                {
                    // The rank window runs from the score before this game to the new score: a
                    // score of 1200 with a delta of 30 shows 1170 to 1200.
                    _rankPosition.Show(result.LadderPrevRank, result.LadderRank, result.LadderScore - result.LadderDelta,result.LadderScore);
                    _rankPosition.ScoreText = (result.LadderScore - result.LadderDelta).ToString();
                }
                else if (GameLogicSelector.IsModelInitialized)
                {
                    Player player = GameLogicSelector.Model.GetPlayerById(id);
                    if (player != null)
                    {
                        // Other players only have their model entry's rank updated.
                        player.LadderRank = result.LadderRank;
                    }
                }

                // Called with false for players in the last two places, so their rank data is
                // updated but no box flies.
                if (!needMove)
                {
                    yield break;
                }

                var to = ZonesData.Instance.GetData(slotName).Position;

                if (id != Scripts.PlayerData.PlayerDataStorage.PlayerId)
                {
                    to  = _camera2D.ViewportToWorldPoint(to);
                }
                else
                {
                    // The local player's box flies to the rank window instead of the seat, and the
                    // stored rank is updated.
                    to = _rankPosition.PrizePos;
                    Scripts.PlayerData.PlayerDataStorage.LadderRank = result.LadderRank;
                }

                to.z = _centerContent.position.z;

                var moveBlock = Instantiate(_baseMoveRank, _centerContent);
                var move = moveBlock.GetComponent<UserBetViewBox>();
                move.transform.localScale = Vector3.one * 0.8f;
                moveBlock.transform.localPosition = Vector3.zero;
                move.SetValue(BigNumberToShortString.GetCompleteFormattedString(reward), true);

                yield return null; //для того, чтобы сработал rectBet.rect.width

                var sizeTr = (RectTransform) move.transform.GetChild(0);

                // Found once and reused by later rank moves.
                if (_rootUI == null)
                {
                    Canvas rootCanvas = _centerContent.GetComponentInParent<Canvas>().rootCanvas;
                    _rootUI = (RectTransform) rootCanvas.transform;
                }

                var rightSizeTr = to.x + sizeTr.rect.width * sizeTr.lossyScale.x / 2;
                var rightCanvas = TransformHelper.GetCorner(_rootUI, TransformHelper.Direction.Right).x - 10;
       
                var dif = rightSizeTr - rightCanvas;

                if (dif > 0)
                {
                    to.x -= dif;
                }

                var isMoving = true;
                move
                    .Init(BetMovementSpeed, () => { isMoving = false; }, moveBlock.transform.position, to, waitMoveTime: _pauseBeetwenMovement);
                move.Run();
                while (isMoving)
                    yield return null;
            }
            else
            {
                // Unlike the prize move, a missing id here is also sent to the remote log and
                // recorded as a critical error.
                var error = string.Format("EndGameLogic:: not found player by id: \"{0}\"", id);
                SyrinoLogger.LogError(error);
                RemoteLogger.Instance.LogMessage("end_game_logic_error", error);
                GameRecorder.CriticalError(error);
            }
        }
    }
}
