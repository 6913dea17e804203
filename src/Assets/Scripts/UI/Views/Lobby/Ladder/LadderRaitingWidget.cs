/*
 * Shows the player's ladder status in the lobby: league icon, rank, score, a progress bar and a
 * countdown to the ladder's end. When no ladder data is available it instead shows a locked,
 * greyed-out look with an error text. Ladder state comes through the manager's update event, which
 * is hooked while the widget is enabled and applied once on enable so the view is current straight
 * away. The countdown comes from a timer subscription that lasts for the widget's whole lifetime.
 * The availability flag set by each update decides what a tap on the widget opens.
 */
using Assets.Converters;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Timers;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.UIPool;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesUI;
using Services.Ladder;
using System;
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Text = TMPro.TextMeshProUGUI;

namespace Assets.Scripts.UI.Views.Lobby.Ladder
{
    internal class LadderRaitingWidget : MonoBehaviour, IOfferTimerSubscriber
    {
        [SerializeField]
        private MultiCollorImage _multiCollorImage;
        [SerializeField]
        private Text _userPosition;
        [SerializeField]
        private Text _userScore;
        [SerializeField]
        private Text _timeToEnd;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private UnityEngine.UI.Text _errorMessage;
        [SerializeField]
        private CanvasGroup _contentCanvasGroup;
        /// <summary>
        /// Overwritten by every ladder state update, so the serialized value only matters until the
        /// first one; OpenRaitingTable reads it to choose between the leaderboard and the offline
        /// dialog.
        /// </summary>
        [SerializeField]
        private bool _isAvailable;
        [SerializeField]
        private ButtonClick _button;
        [SerializeField]
        private ResourcesImage _buttonImage;
        [SerializeField]
        private CanvasGroup _locks;
        
        [SerializeField]
        private Image _glowIcon;
        [SerializeField]
        private ResourcesImage _glow;
        [SerializeField]
        private Color _availableColor;
        [SerializeField]
        private Color _dontAvailableColor;
        
        void Start()
        {
            // Registered here and removed only in OnDestroy, so the widget stays subscribed to the
            // countdown even while it is disabled.
            TimersManager.Instance.AddSubscribtion(TimerType.LadderFinish, this);
        }

        void OnDestroy()
        {
            // Released with the object; during shutdown the manager is not recreated for this.
            if (TimersManager.IsInitialized)
            {
                TimersManager.Instance.RemoveSubscription(TimerType.LadderFinish, this);
            }
        }

        void OnEnable()
        {
            InstanceBase<LadderManager>.Execute(() =>
            {
                LadderManager.Instance.LadderStateUpdated += OnLadderStateUpdated;
                // Applies the manager's current state right away instead of waiting for the next
                // update event.
                OnLadderStateUpdated(LadderManager.Instance.CurrenLadderState);
            });
        }

        void OnDisable()
        {
            InstanceBase<LadderManager>.Execute(() =>
            {
                LadderManager.Instance.LadderStateUpdated -= OnLadderStateUpdated;
            });
        }

        /// <summary>
        /// Обновление состояния лестницы
        /// </summary>
        void OnLadderStateUpdated(LadderState ladderState)
        {
            var manager = LadderManager.Instance;
            manager.SetLeagueIcon(PlayerDataStorage.CurrentLeagueIndex, _iconImage);
            // A state with zero users counts as unavailable, just like a missing state.
            _isAvailable = ladderState != null && ladderState.AllUsersCount > 0;

            _errorMessage.enabled = !_isAvailable;
            _contentCanvasGroup.alpha = _isAvailable ? 1 : 0;
            _locks.alpha = _isAvailable ? 0 : 1; 
            _glowIcon.material.SetFloat("_GrayscaleAmount", _isAvailable ? 0f : 1f);
            _contentCanvasGroup.interactable = _contentCanvasGroup.blocksRaycasts = _isAvailable;
             _buttonImage.color = _glow.color = _isAvailable ? _availableColor : _dontAvailableColor;
            // When unavailable, the colors, score, rank and slider keep their last values; the
            // zero-alpha content group hides them.
            if (!_isAvailable)
            {
                return;
            }
                       
            _multiCollorImage.SetColors(manager.GetColors());
            _userScore.text = BigNumberToShortString.GetCompleteFormattedString(PlayerDataStorage.LadderScore.ToString());
            _userPosition.text = PlayerDataStorage.LadderRank.ToString();
            _slider.value = manager.GetBarPosition();
        }

        /// <summary>
        /// Открытие лидерборда
        /// </summary>
        public void OpenRaitingTable()
        {
            if (_isAvailable)
            {
                var view = UINavigatorData.GetViewByType<LadderActivity>();
                UINavigator.Core.NavigationController.Instance.Show(view);
            }
            else
            {
                ShowViewHandler.ShowContentDialog<CommonMessageView>("LadderOfflineTipDialog", "LADDER_TIPS_OFFLINE_HEADER", (contentDialog, go) =>
                {
                    go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>
                    {
                        {"Text" ,ResourcesService.Translate("LADDER_TIPS_OFFLINE_TEXT")},
                        {"ShowSpinner",false}
                    });
                });
            }
        }

        #region OfferTimerSubscriber

        /// <summary>
        /// The formatted time argument is not used. The remaining time is read from the timer
        /// manager and formatted here. The text is left untouched when there is no ladder manager
        /// or no current state.
        /// </summary>
        public void OfferTimerElapsed(TimerType timerKey, string time)
        {
            if (!InstanceBase<LadderManager>.IsInitialized)
            {
                return;
            }

            var currenLadderState = InstanceBase<LadderManager>.Instance.CurrenLadderState;

            if (currenLadderState == null)
            {
                return;
            }

            var timeLeft = TimersManager.Instance.GetTimerTimeLeft(timerKey);
            // Clamped so an overdue timer is handled as zero time left instead of a negative
            // value.
            var date = DateConverter.FromUnixTimeMilliseconds(Math.Max(timeLeft, 0));

            // The day of the month minus one gives whole days. For example, a date on day 2 at
            // 01:01:01 becomes 1 day, 1 hour, 1 minute and 1 second.
            var timeSpan = new TimeSpan(date.Day - 1, date.Hour, date.Minute, date.Second);

            string textTime;

            if (timeSpan.TotalMinutes < 1)
            {
                textTime = timeSpan.Seconds + "с";
            }
            else
            {
                // Each part is left empty when its total is zero, but the separating spaces
                // remain. So 1 day 1 hour 1 minute gives "1д 1ч 1м" and 5 minutes gives "  5м".
                // One day, 0 hours and 5 minutes gives "1д 0ч 5м", because TotalHours is 24.
                textTime = string.Format("{0} {1} {2}",
                    (int) timeSpan.TotalDays == 0 ? string.Empty : (int) timeSpan.TotalDays + "д",
                    (int) timeSpan.TotalHours == 0 ? string.Empty : timeSpan.Hours + "ч",
                    (int) timeSpan.TotalMinutes == 0 ? string.Empty : timeSpan.Minutes + "м");
            }

            _timeToEnd.text = textTime;
        }

        /// <summary>
        /// Nothing happens when the timer stops, so the last shown text stays.
        /// </summary>
        public void OfferTimerStopped(TimerType timerKey)
        {

        }

        #endregion
    }
}
