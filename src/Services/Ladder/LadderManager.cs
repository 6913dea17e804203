/*
 * Keeps the client's copy of the ladder standings and derives UI values from it. Init routes the
 * "GetLadderLeaderboard" server response to UpdateLadderState, registers a LadderNotification
 * bound to this manager, and loads the league icon sprites. GetLadderLeaderboard starts one shared
 * coroutine task that resends the request until UpdateLadderState reports a response. Each
 * response restarts the ladder finish timer, copies the player's score, rank and league index into
 * PlayerDataStorage, and raises events. League names, colour presets and the progress bar position
 * are computed from serialized fields, the server config and the current group percentages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Timers;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;
using Services.ServerNotifications;
using static UI.Extensions.MultiCollorImage;
using UnityEngine;
using UnityEngine.UI;

namespace Services.Ladder
{
    public class LadderManager : InstanceBase<LadderManager>
    {
        public event System.Action<LadderState> LadderStateUpdated;
        public event System.Action<int> LadderIndexChanged;
        public LadderState CurrenLadderState { get; private set; }
        [SerializeField] private GroupColorPreset[] _presetsColor;
        [SerializeField] private string[] _leagues;
        private Dictionary<string, GroupColorPreset> _presetsColors;
        /// <summary>
        /// Wait passed to TaskHelper.WaitTime between repeated leaderboard requests.
        /// </summary>
        private readonly int _newRequestTimeout = 3;
        /// <summary>
        /// Cleared when the request loop starts and set by the response handler; it is the loop's
        /// exit condition.
        /// </summary>
        private bool _isLeaderboardReceived;
        /// <summary>
        /// Static, so one request task is shared; it is created lazily and stopped in OnDestroy.
        /// </summary>
        private static Extensions.Tasks.ITask _getLadderLeaderboardTask;

        /// <summary>
        /// Null until the ResourcesSystem callback in Init runs; SetLeagueIcon checks for this.
        /// </summary>
        private static SpriteCategory _leagueIcons;

        public override void Init()
        {
            MultiplayerModel.Execute(() =>
            {
                MultiplayerModel.Instance.AddCallback("GetLadderLeaderboard", UpdateLadderState, isSingle: true);
            });
            ServerNotificationsManager.Execute(() =>
            {
                var snManager = ServerNotificationsManager.Instance;
                var notification = new LadderNotification(this);
                snManager.RegisterNotifications(notification.Initialize(snManager));
            });
            ResourcesSystem.Execute(() =>
            {
                _leagueIcons = (SpriteCategory)ResourcesSystem.GetCategory("league_icons");
            });
        }

        private void OnDestroy()
        {
            if (_getLadderLeaderboardTask != null)
            {
                _getLadderLeaderboardTask.Stop();
                _getLadderLeaderboardTask = null;
            }

            // The callback is removed only if the multiplayer model still exists.
            if (MultiplayerModel.IsInitialized)
            {
                MultiplayerModel.Instance.RemoveCallback("GetLadderLeaderboard", UpdateLadderState);
            }
        }

        private void UpdateLeagues()
        {
            //если лиги уже установленны - пропустить
            if (_leagues != null && _leagues.Length > 0)
            {
                return;
            }
            if (ConfigManager.Instance.ServerConfigs.ContainsKey("Ladder"))
            {
                var leaguesJtoken = ConfigManager.Instance.ServerConfigs["Ladder"];
                _leagues = new string[leaguesJtoken.Count];
                for (var i = 0; i < _leagues.Length; i++)
                {
                    _leagues[i] = (string) leaguesJtoken[i];
                }
            }
        }

        private void UpdateLadderState(System.EventArgs eventArgs)
        {
            // This is set before anything else, so even a failed response stops the request loop.
            _isLeaderboardReceived = true;
            var ievents = (LadderStateEventArds) eventArgs;
            TimersManager.Instance.StopTimer(TimerType.LadderFinish);
            // The finish timer is always stopped, but it is relaunched only for a positive end
            // time.
            if (ievents.State.TimeEndLadder > 0)
            {
                TimersManager.Instance.LaunchTimer(TimerType.LadderFinish, (long) ievents.State.TimeEndLadder, 0);
            }
            // A failed response clears the state and rank and still raises LadderStateUpdated,
            // with null. The league index is left unchanged.
            if (!ievents.Success)
            {
                CurrenLadderState = null;
                PlayerDataStorage.LadderRank = 0;
                CompleteUpdateTournamentState();
                return;
            }
            // The player's score and rank are refreshed only when the state differs from the
            // stored one and the player appears in some group (non-empty Id).
            if (!ievents.State.Equals(CurrenLadderState))
            {
                CurrenLadderState = ievents.State;
                var rPlayer = GetRaitingById(PlayerDataStorage.PlayerId);
                if (!string.IsNullOrEmpty(rPlayer.Id))
                {
                    PlayerDataStorage.LadderScore = rPlayer.Score;
                    PlayerDataStorage.LadderRank = rPlayer.Rank;
                }
            }
            // LadderIndexChanged fires only when the index actually changes.
            if (PlayerDataStorage.CurrentLeagueIndex != ievents.LeagueIndex)
            {
                PlayerDataStorage.CurrentLeagueIndex = ievents.LeagueIndex;
                if (LadderIndexChanged != null)
                {
                    LadderIndexChanged(ievents.LeagueIndex);
                }
            }
            CompleteUpdateTournamentState();
        }

        private RaitingPlayer GetRaitingById(string id)
        {
            // Linear search across every group. It needs CurrenLadderState to be non-null. A
            // freshly built RaitingPlayer is returned as the not-found result, and callers
            // recognise it by its empty Id.
            foreach (var group in CurrenLadderState.Groups)
            {
                foreach (var contender in group.Players)
                {
                    if (contender.Id == id)
                    {
                        return contender;
                    }
                }
            }
            return new RaitingPlayer();
        }

        public string GetLeagueByIndex(int index)
        {
            UpdateLeagues();

            // Returns null when there are no leagues or the index is out of range.
            return _leagues == null || index < 0 || index >= _leagues.Length ? null : _leagues[index];
        }

        public string[] GetLeagues()
        {
            UpdateLeagues();

            return _leagues;
        }

        private void CompleteUpdateTournamentState()
        {
            if (LadderStateUpdated != null)
            {
                LadderStateUpdated(CurrenLadderState);
            }
        }

        public void GetLadderLeaderboard()
        {
            if (_getLadderLeaderboardTask == null)
            {
                _getLadderLeaderboardTask = new Extensions.Tasks.TaskCoroutine(GetLadderLeaderboardCoroutine);
            }

            // The task is started only when it is not already running, so repeated calls do not
            // stack request loops.
            if (!_getLadderLeaderboardTask.IsCallRun)
            {
                _getLadderLeaderboardTask.Start();
            }
        }

        private IEnumerator GetLadderLeaderboardCoroutine()
        {
            // The flag is reset so at least one request is sent even if an earlier response
            // already set it.
            _isLeaderboardReceived = false;

            while (!_isLeaderboardReceived)
            {
                MultiplayerController.Instance.GetLadderLeaderboard();
                yield return Extensions.Tasks.TaskHelper.WaitTime(_newRequestTimeout);
            }
        }

        public GroupColorPreset GetPreset(string presetName)
        {
            // The lookup is built lazily on first use; presets with the same Name overwrite
            // earlier ones. An unknown name falls back to the first preset, or to a default one if
            // there are none.
            if (_presetsColors == null)
            {
                _presetsColors = new Dictionary<string, GroupColorPreset>(_presetsColor.Length);
                foreach (var preset in _presetsColor)
                {
                    _presetsColors[preset.Name] = preset;
                }
            }

            if (_presetsColors.ContainsKey(presetName))
            {
                return _presetsColors[presetName];
            }

            return _presetsColor.Length > 0 ? _presetsColor[0] : new GroupColorPreset();
        }

        public ColorPosition[] GetColors()
        {
            if (CurrenLadderState == null || CurrenLadderState.Groups.Length == 0)
            {
                // With no state or no groups, a single white stop at position 1 is returned.
                return new ColorPosition[]
                {
                    new ColorPosition()
                    {
                        Color = Color.white, Position = 1
                    }
                };
            }

            var position = 0f;
            var groups = CurrenLadderState.Groups;
            var colors = new ColorPosition[groups.Length];
            var n = groups.Length - 1;
            // Groups are walked from last to first, and each stop gets the cumulative share. For
            // example, percents [20, 30, 50] give stops at 0.5, 0.8 and 1.0.
            for (var i = 0; i < colors.Length; i++)
            {
                var group = groups[n];
                var preset = GetPreset(group.GroupColorPreset);
                position += group.PercentOfGroup / 100f;
                colors[i] = new ColorPosition()
                {
                    Color = preset.RewardsBlock, Position = position
                };
                n--;
            }
            return colors;
        }

        public float GetBarPosition()
        {
            if (CurrenLadderState == null || CurrenLadderState.Groups.Length == 0)
            {
                return 0f;
            }
            var groups = CurrenLadderState.Groups;
            var position = 0f;
            for (var i = 0; i < groups.Length; i++)
            {
                var group = groups[i];
                // Groups before the player's group add their whole share. Inside that group, each
                // player ahead adds one slot and the player adds half a slot. For example, a first
                // group of 20% with 4 players and the player second gives 0.05 + 0.025, and the
                // method returns 0.925.
                if (group.Players.Contains(GetRaitingById(PlayerDataStorage.PlayerId)))
                {
                    for (var n = 0; n < group.Players.Length; n++)
                    {
                        if (group.Players[n].Id == PlayerDataStorage.PlayerId)
                        {
                            position += group.PercentOfGroup / (200f * group.Players.Length);
                            break;
                        }
                        position += group.PercentOfGroup / (100f * group.Players.Length);
                    }
                    break;
                }
                position += group.PercentOfGroup / 100f;
            }
            // If the player is in no group, every share is summed, so the result is 0 when the
            // percents total 100.
            return 1f - position;
        }

        public int GetLeagueIndex(string leagueName)
        {
            // Unlike the other league getters, this does not call UpdateLeagues, so it relies on
            // _leagues already being filled. It returns -1 when no name matches.
            for (var i = 0; i < _leagues.Length; i++)
            {
                if (_leagues[i] == leagueName)
                {
                    return i;
                }
            }
            return -1;
        }

        public void SetLeagueIcon(string league, Image component)
        {
            // The icon is set only after the icon category has loaded and the league is a known
            // key; otherwise a remote error is logged and the sprite is left unchanged.
            if (_leagueIcons == null)
            {
                RemoteLogger.Execute(instance =>
                {
                    instance.LogMessage("ladder_manager_error", "Call SetLeagueIcon before complete init ResourceSystem", null);
                });

                return;
            }

            var dic = _leagueIcons.Dictionary;
            if (league != null && dic.ContainsKey(league))
            {
                component.sprite = dic[league];
            }
            else
            {
                RemoteLogger.Execute(instance =>
                {
                    instance.LogMessage("ladder_manager_error", "Dont can SetLeagueIcon for league: " + league, null);
                });
            }
        }

        public void SetLeagueIcon(int index, Image component)
        {
            // An out-of-range index yields a null league, which goes to the error log in the
            // overload above.
            var league = GetLeagueByIndex(index);
            SetLeagueIcon(league, component);
        }
    }
}
