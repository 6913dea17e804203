/*
 * Dialog shown when a ladder season finishes, one result at a time. Results are queued with Push;
 * LoadData locks the back button and waits frame by frame until one arrives, then Init fills the
 * league state, place, icon and rewards and plays the matching timeline. Closing completes the
 * shown result's server notification on the next frame, then shows the next queued result in the
 * same dialog or, when none remain, requests the leaderboard and closes. Hide and Remove unlock
 * the back button.
 */
using System.Collections.Generic;
using System.Collections;

using Assets.Scripts;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.Services.Ladder;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.PlayerData;
using Assets.Multiplayer.Service;
using Assets.Scripts.Logs;

using Services.ServerNotifications;
using Services.Ladder;

using Newtonsoft.Json.Linq;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Playables;
using UnityEngine.Events;
using Zentenex.Architecture.BaseClasses;
using Services.Rewards;

namespace UI.Views.Lobby.Ladder
{
    public class LadderCompletedDialog : BaseUIView
    {
        private const string NewLeagueLocKey = "LADDER_COMPLETE_YOU_NEXT_LEAGUE";
        private const string LeagueDownLocKey = "LADDER_COMPLETE_LEAGUE_DOWN";
        private const string LeagueNoChangesLocKey = "LADDER_COMPLETE_SAME_LEAGUE";

        /// <summary>
        /// Reward element keys whose values decide whether the league went up or down.
        /// </summary>
        private const string NextLeagueToken = "leagueUp";
        private const string PrevLeagueToken = "leagueDown";

        private static readonly PositionUsed CurrentPosition = PositionUsed.LadderCompleted;

        [SerializeField]
        private GameObject _curtainObj;
        [SerializeField]
        private GameObject _particlesObj;

        [SerializeField]
        private Text _subTitleLabel;
        [SerializeField]
        private Text _placeLabel;
        [SerializeField]
        private Text _leagueTitleLabel;
        [SerializeField]
        private TextMeshProUGUI _leagueNameLabel;

        [SerializeField]
        private PlayableDirector _playableDirector;
        [SerializeField]
        private PlayableAsset _leagueUpAnimation;
        [SerializeField]
        private PlayableAsset _leagueDownAnimation;
        [SerializeField]
        private PlayableAsset _noLeagueChangeAnimation;

        [SerializeField]
        private Color _leagueDownTextColor;

        [SerializeField]
        private Image _leagueImage;

        [SerializeField]
        private Transform _content;

        [SerializeField]
        private UnityEvent _noRewarded;

        [SerializeField]
        private UnityEvent _haveRewarded;

        private string _id;

        /// <summary>
        /// Pending results as (notification id, data) pairs, shown in the order they were pushed.
        /// </summary>
        private readonly Queue<KeyValuePair<string,LadderCompleteData>> _data = new Queue<KeyValuePair<string, LadderCompleteData>>();

        public override IEnumerator Hide()
        {
            Scripts.BackButtonController.LockBackButton(MapName, false);
            yield return base.Hide();
        }

        public override IEnumerator Remove()
        {
            Scripts.BackButtonController.LockBackButton(MapName, false);
            yield return base.Remove();
        }

        public void OnGetRewardButtonClicked()
        {
            Close();
        }

        public void Push(string id, LadderCompleteData data)
        {
            _data.Enqueue(new KeyValuePair<string, LadderCompleteData>(id, data));
        }

        protected override IEnumerator LoadData()
        {
            Scripts.BackButtonController.LockBackButton(MapName, true);

            // Yields each frame until a result is pushed, so the dialog stays blank and
            // back-locked until then.
            while (_data.Count == 0)
            {
                yield return null;
            }

            KeyValuePair<string, LadderCompleteData> result = _data.Dequeue();
            Init(result.Key, result.Value);
        }

        protected override void Close()
        {
            // Copied to a local because Init below overwrites _id with the next result's id before
            // the deferred call runs.
            string id = _id;
            Dispatcher.DeferredInvoke(Dispatcher.TypeDeferredInvoke.NextFrame, () =>
            {
                // The notification is completed only while the manager is initialized and the id
                // is non-empty.
                if (ServerNotificationsManager.IsInitialized && !string.IsNullOrEmpty(id))
                {
                    ServerNotificationsManager.Instance.CompleteExecute(id);
                }
            });

            // The dialog really closes only on an empty queue; otherwise the next result replaces
            // the current one.
            if(_data.Count == 0)
            {
                if (LadderManager.IsInitialized)
                {
                    LadderManager.Instance.GetLadderLeaderboard();
                }

                base.Close();
                return;
            }

            var pair = _data.Dequeue();
            Init(pair.Key, pair.Value);
        }

        private void Init(string id, LadderCompleteData data)
        {
            _id = id;

            RewardObject rewards = data.Rewards;

            JToken nextLeague = rewards != null ? rewards.GetElementValue(NextLeagueToken) : null;
            JToken prevLeague = rewards != null ? rewards.GetElementValue(PrevLeagueToken) : null;

            // Up wins over down: down counts only when there is no up, so both true gives the
            // league-up state.
            bool haveNextLeague = nextLeague != null && nextLeague.ToBool();
            bool havePrevLeague = !haveNextLeague && prevLeague != null && prevLeague.ToBool();

            // The icon comes from the stored current league index, not from the data's league
            // name.
            LadderManager.Instance.SetLeagueIcon(PlayerDataStorage.CurrentLeagueIndex, _leagueImage);

            RepaintStateDependentUI(haveNextLeague, havePrevLeague);
            RepaintStateIndependentUI(data);
            RepaintRewards(rewards, haveNextLeague, havePrevLeague);

            // Played last, after the state methods have picked its playable asset.
            _playableDirector.Play();
        }

        private void RepaintStateDependentUI(bool haveNextLeague, bool havePrevLeague)
        {
            // The current league comes from player storage; on a drop, the league left is read one
            // index higher.
            string currentLeague = GetLeague(PlayerDataStorage.CurrentLeagueIndex);
            if (haveNextLeague)
            {
                ShowLeagueUpState(currentLeague);
            }
            else if (!haveNextLeague && !havePrevLeague)
            {
                ShowNoLeagueChangeState(currentLeague);
            }
            else if (havePrevLeague)
            {
                string prevLeague = GetLeague(PlayerDataStorage.CurrentLeagueIndex + 1);
                ShowLeagueDownState(prevLeague, currentLeague);
            }
            else
            {
                RemoteLogger.Instance.LogMessage("LadderCompletedDialog_error", "Undefined league progress");
            }
        }

        private void ShowLeagueUpState(string newLeague)
        {
            _playableDirector.playableAsset = _leagueUpAnimation;
            _curtainObj.SetActive(true);
            _particlesObj.SetActive(true);
            _subTitleLabel.gameObject.SetActive(true);
            _leagueTitleLabel.text = ResourcesService.Translate(NewLeagueLocKey);
            _leagueTitleLabel.color = Color.white;
        }

        private void ShowLeagueDownState(string prevLeague, string currentLeague)
        {
            _playableDirector.playableAsset = _leagueDownAnimation;
            _curtainObj.SetActive(false);
            _particlesObj.SetActive(false);
            _subTitleLabel.gameObject.SetActive(false);
            _leagueTitleLabel.text = ResourcesService.Translate(LeagueDownLocKey);
            _leagueTitleLabel.color = _leagueDownTextColor;
        }

        private void ShowNoLeagueChangeState(string newLeague)
        {
            _playableDirector.playableAsset = _noLeagueChangeAnimation;
            _curtainObj.SetActive(false);
            _particlesObj.SetActive(false);
            _subTitleLabel.gameObject.SetActive(false);
            _leagueTitleLabel.text = ResourcesService.Translate(LeagueNoChangesLocKey);
            _leagueTitleLabel.color = Color.white;
        }

        private void RepaintStateIndependentUI(LadderCompleteData data) 
        {
            // Unlike the icon, the league name label follows the completed data rather than stored
            // player data.
            string newLeague = data.LeagueName;
            string newLeagueLoc = ResourcesService.Translate(string.Format("LADDER_{0}_SHORT", newLeague));
            _leagueNameLabel.text = newLeagueLoc;
            _placeLabel.text = data.Rank.ToString();
        }

        private void RepaintRewards(RewardObject rewards, bool haveNextLeague, bool havePrevLeague)
        {
            // Previous rewards are always cleared, so a null reward object leaves the content
            // empty and fires neither reward event.
            ClearRewards();

            if(rewards != null)
            {
                bool changeLeague = haveNextLeague || havePrevLeague;
                DrawRewards(changeLeague, rewards);
            }
        }

        private void ClearRewards()
        {
            // Destroy takes effect at the end of the frame, so childCount holds steady and every
            // child is visited.
            for (int i = 0; i < _content.childCount; i++)
            {
                Destroy(_content.GetChild(i).gameObject);
            }
        }

        private void DrawRewards(bool changeLeague, RewardObject rewards)
        {
            // A league change with exactly one reward element counts as no rewards: _noRewarded
            // fires and nothing is drawn. With no league change, or any other count, _haveRewarded
            // fires and each element with a view is instantiated, e.g. a league change with three
            // elements draws all three.
            bool haveRewards = !(changeLeague && rewards.Elements.Length == 1);
            if (haveRewards)
            {
                if (_haveRewarded != null)
                {
                    _haveRewarded.Invoke();
                }

                foreach (RewardElement reward in rewards.Elements)
                {
                    // Elements without a view for this position are skipped.
                    GameObject link = RewardManager.Instance.GetView(reward, CurrentPosition);
                    if(link == null)
                    {
                        continue;
                    }

                    GameObject view = Instantiate(link, _content, false);
                    view.GetComponent<Services.Rewards.DrawElementsLogic.IDrawLogic>().Draw(reward.Value);
                }
            }
            else if (_noRewarded != null)
            {
                _noRewarded.Invoke();
            }
        }

        private string GetLeague(int index)
        {
            return LadderManager.Instance.GetLeagueByIndex(index);
        }
    }
}
