/*
 * Shows the player's avatar, name and ladder standing in the lobby, plus the time left until the
 * ladder finishes. While enabled, it is subscribed to the LadderFinish timer, which calls
 * OfferTimerElapsed and OfferTimerStopped, and to the ladder manager's state updates. SetData
 * fills the profile fields and applies the current ladder state when the manager is initialized.
 * OnLadderStateUpdated switches between the ProgressBar and NotActive states and records
 * availability, which decides whether the ladder button opens the ladder activity or an offline
 * tip dialog.
 */
using Assets.Converters;
using Assets.Scripts.Helpers;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Timers;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Header;
using Assets.Scripts.UI.Views.Lobby.Ladder;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.UIPool;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Services.Ladder;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UI.Extensions;
using Assets.Multiplayer.Service;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.Lobby.SelectTabelActivityV2
{
    internal class LobbyRatingHolder : ViewHolder, IOfferTimerSubscriber
    {
        //View
        [SerializeField]
        private AvatarView _avatar;
        [SerializeField, BindInInspector("UserName")]
        private TextMeshProUGUI _userName;
        [SerializeField, BindInInspector("RatingValue")]
        private TextMeshProUGUI _ratingAmountLabel;
        [SerializeField, BindInInspector("Timer")]
        private TextMeshProUGUI _timeLeftLabel;
        [SerializeField]
        private Image _iconImage;

        [SerializeField]
        private Slider _slider;
        [SerializeField, BindInInspector("NumberPlace")]
        private TextMeshProUGUI _userPositionLabel;

        [SerializeField]
        private MultiComponentState _states;

        //Ladder
        [Header("ColorLineProgress")]
        [SerializeField, BindInInspector("MultiColorLine")]
        private MultiCollorImage _multiCollorImage;
        [SerializeField]
        private Image[] _lLines;
        [SerializeField]
        private Image[] _rLines;
        [SerializeField]
        private Image _nextLeague;
        [SerializeField]
        private Image _prevLeague;

        [Space(20)]
        [SerializeField]
        private bool _isAvailable;

        public void SetData()
        {
            _avatar.SetAvatar(PlayerDataStorage.AvatarImage);
            _avatar.SetHat(PlayerDataStorage.SelectedHatId);
            _userName.text = PlayerDataStorage.PlayerName;

            if (InstanceBase<LadderManager>.IsInitialized)
            {
                OnLadderStateUpdated(InstanceBase<LadderManager>.Instance.CurrenLadderState);
            }
        }

        #region Timer
        public void OfferTimerElapsed(TimerType timerKey, string time)
        {
            // Without an initialized ladder manager, the label is left as it is.
            if (!InstanceBase<LadderManager>.IsInitialized)
            {
                return;
            }
            var timeLeft = InstanceBase<TimersManager>.Instance.GetTimerTimeLeft(timerKey);
            // A negative remainder is clamped to zero before the milliseconds are converted into a
            // date.
            var span = DateConverter.FromUnixTimeMilliseconds(Math.Max(timeLeft, 0));

            // The date's fields are rebuilt into a span, treating day 1 of the result as zero
            // days. Example: 90,061,000 ms gives day 2 at 01:01:01, so the span is 1 day, 1 hour,
            // 1 minute and 1 second.
            var ts = new System.TimeSpan(span.Day - 1, span.Hour, span.Minute, span.Second);
            string timeLab;
            // Under one minute only the seconds are shown, each with a one-letter unit suffix.
            if (ts.TotalMinutes < 1)
            {
                timeLab = ts.Seconds + "с";
            }
            else
            {
                // A unit whose total is zero becomes an empty string but keeps its separator. A
                // unit with a non-zero total is printed even when its own part is zero, so exactly
                // two hours gives an empty days slot, then 2 hours and 0 minutes.
                timeLab = string.Format("{0} {1} {2}",
                ((int)ts.TotalDays == 0 ? string.Empty : (int)ts.TotalDays + "д"),
                ((int)ts.TotalHours == 0 ? string.Empty : ts.Hours + "ч"),
                ((int)ts.TotalMinutes == 0 ? string.Empty : ts.Minutes + "м"));
            }

            _timeLeftLabel.text = $"До конца:\n<color=#F2CB41FF>{timeLab}</color>";

        }

        public void OfferTimerStopped(TimerType timerKey)
        {
            // When the timer stops, only the heading line remains.
            _timeLeftLabel.text = "До конца:\n";
        }
        #endregion

        #region Unity Messages
        private void Start()
        {
            // The view starts as NotActive and stays so until a ladder state with users is
            // applied.
            _states.Activate("NotActive");
        }

        private void OnEnable()
        {
            //Инициализация
            InstanceBase<TimersManager>.Execute(() =>
            {
                InstanceBase<TimersManager>.Instance.AddSubscribtion(TimerType.LadderFinish, this);
            });

            InstanceBase<LadderManager>.Execute(() =>
            {
                InstanceBase<LadderManager>.Instance.LadderStateUpdated += OnLadderStateUpdated;
            });
        }

        private void OnDisable()
        {
            InstanceBase<TimersManager>.Execute(() =>
            {
                InstanceBase<TimersManager>.Instance.RemoveSubscription(TimerType.LadderFinish, this);
            });

            InstanceBase<LadderManager>.Execute(() =>
            {
                InstanceBase<LadderManager>.Instance.LadderStateUpdated -= OnLadderStateUpdated;
            });
        }

        #endregion

        //Ладдер
        private void OnLadderStateUpdated(LadderState ladderState)
        {
            var ladderManager = InstanceBase<LadderManager>.Instance;
            // The league icon is set whether or not the ladder is available.
            ladderManager.SetLeagueIcon(PlayerDataStorage.CurrentLeagueIndex, _iconImage);
            _isAvailable = ladderState != null && ladderState.AllUsersCount > 0;
            if (_isAvailable)
            {
                var colors = ladderManager.GetColors();
                _multiCollorImage.SetColors(colors);
                // The first color tints the left lines and the last color tints the right lines,
                // taken from the same array given to the multicolor bar.
                UpdateColors(_lLines, colors[0]);
                UpdateColors(_rLines, colors[colors.Length - 1]);
                _ratingAmountLabel.text = PlayerDataStorage.LadderRank.ToString();
                _ratingAmountLabel.SetMaterialDirty();
                _userPositionLabel.text = BigNumberToShortString.GetCompleteFormattedString(PlayerDataStorage.LadderScore.ToString());
                _slider.value = ladderManager.GetBarPosition();
                _states.Activate("ProgressBar");
                var groups = ladderState.Groups;
                // The first group is checked for a leagueUp reward and the last for leagueDown;
                // with no groups, both icons are hidden.
                if (groups.Length > 0)
                {
                    ActivateIcon(groups[0], "leagueUp", _nextLeague, 1);
                    ActivateIcon(groups[groups.Length - 1], "leagueDown", _prevLeague, -1);
                }
                else
                {
                    _nextLeague.gameObject.SetActive(false);
                    _prevLeague.gameObject.SetActive(false);
                }
            }
            else
            {
                // Without users the rating shows a dash and the state switches to NotActive; the
                // other labels, slider and icons keep whatever an earlier state set.
                _ratingAmountLabel.text = "-";
                _states.Activate("NotActive");
            }
        }

        private void ActivateIcon(UsersGroup group, string id, Image source, int offsetIndex)
        {
            // A group without rewards hides its icon.
            if (group.Rewards == null)
            {
                source.gameObject.SetActive(false);
                return;
            }
            var token = group.Rewards.GetElementValue(id);
            if (token.ToBool())
            {
                var ldm = InstanceBase<LadderManager>.Instance;
                // offsetIndex is +1 for the next league and -1 for the previous one; when no
                // league exists at that index, the icon is hidden.
                var league = ldm.GetLeagueByIndex(PlayerDataStorage.CurrentLeagueIndex + offsetIndex);
                source.gameObject.SetActive(league != null);
                if (league != null)
                {
                    ldm.SetLeagueIcon(league, source);
                }
            }
            else
            {
                source.gameObject.SetActive(false);
            }
        }

        private void UpdateColors(Image[] images, MultiCollorImage.ColorPosition color)
        {
            if (images == null) { return; }
            for (int i = 0; i < images.Length; i++)
            {
                var simage = images[i];
                // Only the RGB part is replaced, so each image keeps its own alpha; an image at
                // half opacity stays at half opacity in the new color.
                Color newColor = color.Color;
                newColor.a = simage.color.a;
                simage.color = newColor;
            }
        }

        public void OnOpenProfileButtonClick()
        {
            ShowViewHandler.ShowOwnProfileActivity();
        }

        public void OnOpenLadderActivityButtonClick(bool showHit)
        {
            // Availability comes from the last applied ladder state; when the ladder is
            // unavailable, showHit decides whether an offline tip dialog appears or the click does
            // nothing.
            if (_isAvailable)
            {
                var activity = UINavigatorData.GetViewByType<LadderActivity>();
                NavigationController.Instance.Show(activity);
            }
            else
            {
                if (showHit)
                {
                    ShowViewHandler.ShowContentDialog<CommonMessageView>("LadderOfflineTipDialog", "LADDER_TIPS_OFFLINE_HEADER", (ContentDialog contentDialog, GameObject go) =>
                    {
                        // The dialog body gets the translated offline text and no spinner.
                        go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>
                        {
                                { "Text", ResourcesService.Translate("LADDER_TIPS_OFFLINE_TEXT") },
                                { "ShowSpinner", false }
                        });
                    });
                }
            }
        }
    }
}
