/*
 * Fills and animates the player rows of the results screen. SetPlayersData turns the result count
 * and tie flags into a layout name and lets TransformStates activate that layout. It then fills
 * each row still active in the hierarchy with the next result in order. GameResultComponent starts
 * the two timeline coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Assets.GameMode;
using model;

namespace Assets.Scripts.GameTableUI.Components.EndGame
{
    class GameResultPlayersComponent : MonoBehaviour
    {
        [SerializeField] private TransformStates _states = default;
        [SerializeField] private PlayerResultComponent[] _playerResultComponents = default;
        [SerializeField] private PlayableDirector _mainPlayableDirector = default;
        [SerializeField] private TimelineAsset _appearingTimeline = default;
        [SerializeField] private TimelineAsset _fadeTimeline = default;

        public void SetPlayersData(List<FinishedPlayerInfo> result, List<Player> players, bool isDeuce, bool isLeaver)
        {
            string stateName = GetState(result.Count, isDeuce, isLeaver);

            _states.SetActiveState(stateName);

            int dataIndex = 0;
            PlayerResultComponent lastActivePlayerResultComponent = null;

            for (int i = 0; i < _playerResultComponents.Length; i++)
            {
                PlayerResultComponent playerResultComponent = _playerResultComponents[i];

                // Rows hidden by the chosen layout are skipped, so results go to the active rows
                // in order; the layout must not activate more rows than there are results.
                if (playerResultComponent.gameObject.activeInHierarchy)
                {
                    lastActivePlayerResultComponent = playerResultComponent;
                    playerResultComponent.UpdateData(result[dataIndex], GetPlayerById(players, result[dataIndex].Id), result.Count);

                    dataIndex++;
                }
            }

            // The last active row is then filled again with the final result, and this time its
            // player comes from GameLogicSelector.Model rather than from the players list.
            if (lastActivePlayerResultComponent != null)
            {
                lastActivePlayerResultComponent.UpdateData(result[result.Count - 1], GameLogicSelector.Model.GetPlayerById(result[result.Count - 1].Id), result.Count);
            }
        }

        /// <summary>
        /// The tie flag takes priority over the shared-prize flag; e.g. three results give
        /// "deuce3", "leaverDeuce3" or "3".
        /// </summary>
        string GetState(int playersCount, bool isDeuce, bool isLeaver)
        {
            if (isDeuce)
                return "deuce" + playersCount;

            if (isLeaver)
                return "leaverDeuce" + playersCount;

            return playersCount.ToString();
        }

        public IEnumerator StartAppearanceAnimation()
        {
            _mainPlayableDirector.Play(_appearingTimeline);

            while (_mainPlayableDirector.state == PlayState.Playing)
                yield return null;
        }

        public IEnumerator StartFadeAnimation()
        {
            _mainPlayableDirector.Play(_fadeTimeline);

            while (_mainPlayableDirector.state == PlayState.Playing)
                yield return null;
        }

        /// <summary>
        /// Returns null when no player matches; UpdateData then falls back to a placeholder player.
        /// </summary>
        private Player GetPlayerById(List<Player> players, string id)
        {
            foreach (var p in players)
            {
                if (p.Id.Equals(id))
                {
                    return p;
                }
            }
            return null;
        }
    }
}
