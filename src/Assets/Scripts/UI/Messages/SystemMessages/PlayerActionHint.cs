/*
 * Each frame it computes whether the local player is idle in a running game. Only when that result
 * differs from the last decision does it show or hide a hint with the player's role text. The text
 * comes from the player's first role, with Attacker replaced by ThrowUp once the table has cards,
 * and is translated through a fixed role-to-key map. Showing waits for a TimerTask before the
 * tween plays forward, and hiding stops that timer and plays the tween backwards. The
 * ShowRoleStateHint signal of TableUISystem turns Update on or off, and it hides the hint either
 * way.
 */
using Assets.GameMode;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.GameTable;
using DG.Tweening;
using Extensions.Tasks;
using GameTableCore.Systems;
using GameTableUI.Systems;
using model;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Messages.SystemMessages
{
    /// <summary> 
    /// Контрол отображения состояннния тригрывающего (атакующий \ защищающийся) предназначен для обучения новичков.
    /// </summary>
    public class PlayerActionHint: MonoBehaviour
    {
        [SerializeField] private DOTweenAnimation _animator;
        [SerializeField] private TextMeshProUGUI _stateText;

        private Dictionary<string, string> _rolesMap;
        private bool _lastState;
        private TimerTask _showHintTask;
        /// <summary>
        /// Seconds before the forward tween starts. Because hiding stops the timer, a state that
        /// flips back within 0.4 s never shows the hint.
        /// </summary>
        private float _showHintTaskDelay = 0.4f; // задержка перед откртием подсказки

        public void Start()
        {
            if (_showHintTask == null)
            {
                _showHintTask = new TimerTask(_showHintTaskDelay, () => { _animator.DOPlayForward(); });
            }
            
            TableUISystem.Instance.ShowRoleStateHint.Bind(Show);
        }

        public void Update()
        {
            var currentState = GetCurrentState();

            // _lastState is written by InternalShow with the final decision, not the raw state. So
            // when the player has no usable role, this check fails again on each frame and the
            // work below repeats.
            if (currentState == _lastState)
            {
                return;
            }

            // An empty hand hides the hint whatever the role is.
            if (GameTableSystem.Instance.IsHandEmpty())
            {
                InternalShow(false);
                _lastState = currentState;
                return;
            }

            Player player = null;
            if (currentState)
            {
                player = GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId);
                // A missing player or an empty role list turns the hint off.
                currentState = player != null && player.Roles != null && player.Roles.Count > 0;
            }
            
            if (currentState)
            {
                ValidateRolesMap();
                var roleKey = player.Roles[0];
                // Example: an Attacker with cards already on the table gets the STATE_THROW_UP
                // text instead of STATE_ATTAKER.
                if (roleKey == RoleType.Attacker && !GameTableSystem.Instance.IsTableEmpty())
                {
                    roleKey = RoleType.ThrowUp;
                }

                if (_rolesMap.TryGetValue(roleKey, out var value))
                {
                    _stateText.text = ResourcesService.Translate(value);
                }
                else
                {
                    // A role with no entry in the map hides the hint instead of showing empty
                    // text.
                    currentState = false;
                }
            }
            
            InternalShow(currentState);
        }

        private void OnDestroy()
        {
            var tableUISystem = TableUISystem.Instance;
            if (tableUISystem != null)
            {
                tableUISystem.ShowRoleStateHint.DetachAction(Show);
            }
        }

        private void Show(bool value)
        {
            // Disabling the component stops Update, so no state changes are tracked until the
            // signal enables it again.
            enabled = value;
            InternalShow(false);
        }

        private bool GetCurrentState()
        {
            // Idle means: the model is initialized, there is no drop data (or only the single key
            // -1), and the UI is in the Game state.
            return GameLogicSelector.IsModelInitialized
                   && (PlayerInputSystem.PlayerCanDropData.Count == 0 ||
                       PlayerInputSystem.PlayerCanDropData.Count == 1 && PlayerInputSystem.PlayerCanDropData.ContainsKey(-1))
                   && TableUISystem.Instance.GameState.Get() == UIGameState.Game;
        }

        private void ValidateRolesMap()
        {
            // The map is built on first need and rebuilt if it is found empty.
            if(_rolesMap == null || _rolesMap.Count == 0)
                _rolesMap = new Dictionary<string, string>
                {
                    {RoleType.Attacker, "STATE_ATTAKER" },
                    {RoleType.Defender, "STATE_DEFENDER" },
                    {RoleType.ThrowUp, "STATE_THROW_UP" },
                };
        }

        private void InternalShow(bool isForward)
        {
            _lastState = isForward;
            if (isForward)
            {
                _showHintTask.Start();
            }
            else
            {
                _showHintTask.Stop();
                _animator.DOPlayBackwards();
            }
        }
    }
}
