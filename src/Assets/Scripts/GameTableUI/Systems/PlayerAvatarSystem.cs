/*
 * Keeps the local player's avatar in step with the model during a game: role, remaining time,
 * timer visibility and connection state. Each Update first handles a pending reset. Otherwise,
 * once the table is in GameStarted and the model and views exist, it checks the initializer and
 * runs two steps. CreateMergeData compares the player with cached values and queues a MergeData
 * record, and ScheduleMergeData applies queued records to the view and clears them. Game-ended and
 * player-finished events go through ResetAll, which returns the avatar to the Pending role.
 */
using Newtonsoft.Json.Linq;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Scripts.GameTableUI.Activities.GameActivity;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.PlayerData;
using model;
using Zentenex.Architecture.BaseClasses;
using System;
using System.Linq;
using GameTableCore.Systems;
using UnityEngine;
using gameLogic;
using GameTableUI.Systems;

namespace Assets.Scripts.GameTableUI.Systems
{
    /// <summary>
    /// Controls current player state
    /// </summary>
    class PlayerAvatarSystem : MonoBehaviour
    {
        #region MonoBehaviours

        [SerializeField] TableAvatarView _avatarView;
        #endregion MonoBehaviours

        /// <summary>
        /// Created lazily in CreateMergeData, cleared at its start and again after
        /// ScheduleMergeData applies the records.
        /// </summary>
        private MergeDataPool<MergeData> _mergeDataPool;

        /// <summary>
        /// Null means nothing has been applied yet, which makes CreateMergeData queue a full
        /// initial record; ResetAll sets Pending instead of null, so after a reset only changes are
        /// queued.
        /// </summary>
        private string _lastRole;
        /// <summary>
        /// Cached timer and connection states; the view is changed only when the live value differs
        /// from these.
        /// </summary>
        private bool _isTimerActive;
        private bool _isDisconnected;

        TableCallbacksInitializer _callbacksInitializer;

        #region MonoBehaviors

        void Awake()
        {
            _callbacksInitializer = new TableCallbacksInitializer(AddCallbacks, RemoveCallbacks);

            _avatarView.TimerSetActive(false);
            _avatarView.UpdateRole(RoleType.Pending);
        }

        void Update()
        {
            if (ResetGameSystem.NeedToReset)
            {
                // During a reset the timer is hidden unless the model reports the local player's
                // timer as running, and the rest of the frame is skipped.
                var winById = InstanceBase<MultiplayerModel>.IsInitialized &&
                              InstanceBase<MultiplayerModel>.Instance
                                  .IsPlayerTimerActive(PlayerDataStorage.PlayerId);
                ResetAll(!winById);
                return;
            }

            // Nothing is polled or queued outside the GameStarted state, so the callbacks are
            // first registered only once a game has started.
            if (!_avatarView ||
                !GameTableSystem.Instance ||
                GameTableSystem.Instance.GameState != MultiplayerModel.MultiplayerGameState.GameStarted ||
                !GameLogicSelector.IsModelInitialized ||
                !TableUISystem.Instance)
                return;

            _callbacksInitializer.Check();

            CreateMergeData();
            ScheduleMergeData();
        }

        void OnDisable()
        {
            if (GameLogicSelector.IsModelInitialized)
                RemoveCallbacks();
        }

        #endregion MonoBehaviors

        /// <summary>
        /// Subscribes the reaction methods to desired events
        /// </summary>
        private void AddCallbacks()
        {
            if (GameLogicSelector.IsModelInitialized)
            {
                GameLogicSelector.Model.AddCallback(CallbackType.GameEnded, OnGameEnded, false);
                GameLogicSelector.Model.AddCallback(CallbackType.PlayerFinishedGame, OnPlayerFinishedGame, false);
            }
        }

        /// <summary>
        /// Pulls off the reaction methods from events
        /// </summary>
        private void RemoveCallbacks()
        {
            if (GameLogicSelector.IsModelInitialized)
            {
                GameLogicSelector.Model.RemoveCallback(CallbackType.GameEnded, OnGameEnded);
                GameLogicSelector.Model.RemoveCallback(CallbackType.PlayerFinishedGame, OnPlayerFinishedGame);
            }
        }

        /// <summary>
        /// Creates merge data object for later usage
        /// </summary>
        private void CreateMergeData()
        {
            Player player = GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId);

            if (player == null)
                return;

            if (_mergeDataPool == null)
                _mergeDataPool = new MergeDataPool<MergeData>(1);

            _mergeDataPool.Clear();

            // First pass: role and time are both marked as changed so the view receives a full
            // state, and the timer is initialised with the player's time; connection is not
            // compared yet.
            if (_lastRole == null)
            {
                MergeData data = _mergeDataPool.GetNext();
                data.IsRoleChanged = true;
                data.IsTimeChanged = true;
                data.IsConnectionChanged = false;
                if (player.Roles.Count > 0)
                    data.Role = player.Roles[0];
                data.TimeLeft = player.TimeLeft;
                _avatarView.InitTimer(data.TimeLeft);
            }
            else
            {
                bool isRoleChanged = false;
                string role = string.Empty;

                // With no roles, role stays empty and isRoleChanged stays false, so an empty role
                // list never changes the shown role.
                if (player.Roles.Count > 0)
                {
                    role = player.Roles[0];
                    isRoleChanged = !_lastRole.Equals(role);
                }

                bool isTimeChanged;
                // GetCurrentTime returns the time to apply and sets isTimeChanged through the out
                // parameter.
                double timeLeft = _avatarView.GetCurrentTime(player.TimeLeft, out isTimeChanged);

                // The player counts as disconnected only when the controller exists and reports no
                // connection.
                var isDisconnected = InstanceBase<MultiplayerController>.IsInitialized &&
                                     !InstanceBase<MultiplayerController>.Instance.IsConnected;
                var isConnectionChanged = isDisconnected != _isDisconnected;

                // No record is queued on a frame with no change; for example, cached role Red,
                // current role Red, unchanged time and connection leave the pool empty.
                if (isRoleChanged || isTimeChanged || isConnectionChanged)
                {
                    MergeData data = _mergeDataPool.GetNext();
                    data.IsRoleChanged = isRoleChanged;
                    data.IsTimeChanged = isTimeChanged;
                    data.Role = role;
                    data.TimeLeft = timeLeft;
                    data.IsConnectionChanged = isConnectionChanged;
                }
            }
        }

        /// <summary>
        /// Applies merge data to actual view
        /// </summary>
        private void ScheduleMergeData()
        {
            if (_mergeDataPool != null && _mergeDataPool.Length > 0)
            {
                for (var i = 0; i < _mergeDataPool.Length; i++)
                {
                    MergeData data = _mergeDataPool.Pool[i];

                    // An empty role is shown as Pending, and UpdateAvatarRoleColor caches the
                    // shown role in _lastRole for the next comparison.
                    if (data.IsRoleChanged)
                        UpdateAvatarRoleColor(!string.IsNullOrEmpty(data.Role) ? data.Role : RoleType.Pending);

                    if (data.IsTimeChanged)
                        _avatarView.UpdateTime(data.TimeLeft);

                    // Timer visibility is compared against the model inside the record loop, so it
                    // is refreshed only on frames that queued a record.
                    if (_isTimerActive != InstanceBase<MultiplayerModel>.Instance.IsPlayerTimerActive(PlayerDataStorage.PlayerId))
                    {
                        _isTimerActive = InstanceBase<MultiplayerModel>.Instance.IsPlayerTimerActive(PlayerDataStorage.PlayerId);
                        _avatarView.TimerSetActive(_isTimerActive);
                    }

                    if (data.IsConnectionChanged)
                    {
                        // The connection state is read again instead of taken from the record,
                        // then the view swaps between the disconnected stub and the normal avatar.
                        _isDisconnected = InstanceBase<MultiplayerController>.IsInitialized && !InstanceBase<MultiplayerController>.Instance.IsConnected;

                        if (_isDisconnected)
                            _avatarView.SetDisconnectedStub();
                        else
                            _avatarView.RestoreAvatar();
                    }
                }

                _mergeDataPool.Clear();
            }
        }

        /// <summary>
        /// Updates helmet and avatar color
        /// </summary>
        private void UpdateAvatarRoleColor(string role)
        {
            _avatarView.UpdateRole(role);
            _lastRole = role;
        }

        /// <summary>
        /// Hides timer is game ended
        /// </summary>
        private void OnGameEnded(EventArgs obj)
        {
            ResetAll();
        }

        /// <summary>
        /// Hides timer if player finished game
        /// </summary>
        private void OnPlayerFinishedGame(EventArgs obj)
        {
            ResetAll();
        }

        /// <summary>
        /// Hides timer and resets role if it happened something unexpected
        /// </summary>
        private void ResetAll(bool hideTimer = true)
        {
            _isDisconnected = false;
            _avatarView.RestoreAvatar();
            // A non-null _lastRole keeps the next CreateMergeData on the change-only path, and
            // clearing _isDisconnected matches the restored avatar.
            _lastRole = RoleType.Pending;
            // hideTimer is true for the two events; the reset path in Update passes false when the
            // local timer is running, which keeps the timer visible.
            _avatarView.TimerSetActive(!hideTimer);
            _avatarView.Reset();
            UpdateAvatarRoleColor(RoleType.Pending);
        }

        /// <summary>
        /// Holds actual data which must be applied
        /// </summary>
        private class MergeData
        {
            /// <summary>
            /// The Is*Changed flags select which of the values ScheduleMergeData applies to the
            /// view.
            /// </summary>
            public bool IsRoleChanged;
            public bool IsTimeChanged;
            public bool IsStateChanged;
            public string Role;
            public double TimeLeft;
            public bool IsConnectionChanged;
        }
    }
}
