/*
 * Widget showing the player's league between its neighbours and a countdown to the ladder's end.
 * While enabled it listens for league index changes and gets ticks from the LadderFinish timer,
 * redrawing three league slots and the remaining-time text. Enabling also draws the stored current
 * league at once.
 */
using System;

using Assets.Converters;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Timers;
using Assets.Scripts.PlayerData;

using TimerType = Assets.Scripts.Timers.TimerType;

using Zentenex.Architecture.BaseClasses;

using Services.Ladder;

using UnityEngine;
using UnityEngine.UI;
using TimersManager = Assets.Scripts.Timers.TimersManager;
using Zentenex.Modules.InfiniteScroll;

namespace Assets.Scripts.UI.Views.Lobby.Ladder
{
    internal class LadderPositionWigget : ViewHolder, IOfferTimerSubscriber
    {
        [SerializeField]
        private Text _timeToEnd;

        [SerializeField]
        private LadderLegueView[] _ladderLegues;

        private void OnEnable()
        {
            LadderManager.Instance.LadderIndexChanged -= OnLadderIndexChanged;
            LadderManager.Instance.LadderIndexChanged += OnLadderIndexChanged;
            TimersManager.Instance.AddSubscribtion(TimerType.LadderFinish, this);
            OnLadderIndexChanged(PlayerDataStorage.CurrentLeagueIndex);
        }

        private void OnDisable()
        {
            TimersManager.Instance.RemoveSubscription(TimerType.LadderFinish, this);

            // Unsubscribing goes through Instance, so it is skipped when the manager is not
            // initialized; the timer subscription above is removed either way.
            if (!LadderManager.IsInitialized)
            {
                return;
            }

            LadderManager.Instance.LadderIndexChanged -= OnLadderIndexChanged;
        }

        private void OnLadderIndexChanged(int index)
        {
            // Because offset climbs with i, slots 0, 1 and 2 show leagues index-1, index and
            // index+1; for index 4 that is 3, 4 and 5. The array needs at least three entries.
            int offset = -1;
            for (int i = 0; i < 3; i++, offset++)
            {
                UpdateLeagueData(_ladderLegues[i], index + offset);
            }
        }

        private void UpdateLeagueData(LadderLegueView league, int index)
        {
            string leagueToken = LadderManager.Instance.GetLeagueByIndex(index);
            // A null token hides the slot instead of showing an empty league.
            if (leagueToken == null)
            {
                league.Visible = false;
            }
            else
            {
                league.Visible = true;
                league.NameLeague = ResourcesService.Translate("LADDER_" + leagueToken);
                LadderManager.Instance.SetLeagueIcon(leagueToken, league.IconLeague);
            }
        }

        public void ShowHelpMessage()
        {
            ShowViewHandler.ShowContentDialog<LongTextView>("HelpDialog", "LADDER_TIPS_TEXT", (contentDialog, go) =>
            {
                LongTextView view = go.GetComponent<LongTextView>();
                // The tips text is a format string whose placeholder gets the number of leagues.
                view.Text = string.Format(ResourcesService.Translate("LADDER_TIPS_TEXT"), LadderManager.Instance.GetLeagues().Length);
            });
        }

        /// <summary>
        /// Ignores the passed string and recomputes from the timer's milliseconds left, clamped to
        /// zero. Day-of-month minus one gives whole days, e.g. 90,061,000 ms becomes 1970-01-02
        /// 01:01:01, so 1 day, 1 hour, 1 minute and 1 second.
        /// </summary>
        public void OfferTimerElapsed(TimerType timerKey, string time)
        {
            long timerTimeLeft = TimersManager.Instance.GetTimerTimeLeft(timerKey);
            DateTime dateTime = DateConverter.FromUnixTimeMilliseconds(Math.Max(timerTimeLeft, 0));

            var timeToFinish = new TimeSpan(dateTime.Day - 1, dateTime.Hour, dateTime.Minute, dateTime.Second);

            // Days, hours and minutes are left out while their total is zero, so 61,000 ms shows
            // only minutes and seconds, while seconds always appear.
            string timeText = string.Format("{0} {1} {2} {3}",
                                            (int) timeToFinish.TotalDays == 0 ? string.Empty : (int)timeToFinish.TotalDays + "д",
                                            (int) timeToFinish.TotalHours == 0 ? string.Empty : timeToFinish.Hours + "ч",
                                            (int) timeToFinish.TotalMinutes == 0 ? string.Empty : timeToFinish.Minutes + "м",
                                            timeToFinish.Seconds + "с");

            _timeToEnd.text = timeText;
        }

        public void OfferTimerStopped(TimerType timerKey)
        {
        }

        [Serializable]
        private struct LadderLegueView
        {
            public string NameLeague
            {
                get
                {
                    return _nameLeague.text;
                }
                set
                {
                    _nameLeague.text = value;
                }
            }

            public bool Visible
            {
                set
                {
                    // Hiding through the canvas group leaves the object active, so it keeps its
                    // layout slot but takes no input.
                    _canvasGroup.alpha = value ? 1f : 0f;
                    _canvasGroup.blocksRaycasts = _canvasGroup.interactable = value;
                }
            }

            [SerializeField]
            public Image IconLeague;
            [SerializeField]
            private Text _nameLeague;
            [SerializeField]
            private CanvasGroup _canvasGroup;
        }
    }
}
