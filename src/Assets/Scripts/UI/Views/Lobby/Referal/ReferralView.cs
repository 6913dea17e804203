/*
 * Builds the referral screen. It shows the player's own code, the chip rewards for inviter and
 * invitee from the "Referral" server config, and the count of joined players against the maximum.
 * It also lets the player copy or share the code and open the enter-code and help dialogs.
 * LoadData fills all of this. If the player already has a master, DisableEnterReferal removes the
 * code-entry area and shrinks the view by _offset. Otherwise code entry is offered only to players
 * with fewer than 50 games. ToggleElement pairs a toggle with a canvas group that a
 * VisibleController fades in or out. Show and Remove start and stop the particles and raise the
 * inspector events.
 */
using System;
using System.Collections;
using ByteSheep.Events;
using Extensions.Tasks;
using Assets.Multiplayer.EventArguments;
using UI.Extensions.UIAnimateEffects.Effects;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using ByteSheep.Events;
using Extensions.Tasks;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using TMPro;
using UI.Extensions.UIAnimateEffects;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace Assets.Scripts.UI.Views.Lobby.Referal
{
    [UsedImplicitly]
    public class ReferralView : BaseUIView
    {
        private const int MaxGamesCountToGetBonus = 50;
        /// <summary>
        /// Keeps a canvas group's visibility in step with its toggle, deferring changes while a
        /// fade is running.
        /// </summary>
        [Serializable]
        class ToggleElement
        {
            private ITask _task;

            [SerializeField]
            private Toggle _toggle;
            [SerializeField]
            private CanvasGroup _canvasGroup;

            private VisibleController _visibleController;

            /// <summary>
            /// The toggle state is set first, so the Update that follows fades toward the new
            /// state.
            /// </summary>
            public void ChangeActive(GameObject root, bool active)
            {
                _toggle.isOn = active;

                Update(root);
            }

            public void Update(GameObject root)
            {
                if (_toggle == null || _canvasGroup == null)
                {
                    return;
                }

                // The controller is created once, on the first Update, and attached as an effect
                // to the root object passed in.
                if (_visibleController == null)
                {
                    _visibleController = new VisibleController(_canvasGroup, 0.2f);
                    root.AddEffect(_visibleController);
                }

                if (_visibleController.IsNull)
                {
                    return;
                }

                // While a fade runs, one reused Task calls Update again after it stops, so the
                // final visibility matches the toggle. The IsCallRun check stops that Task from
                // being started twice.
                if (_visibleController.IsRun)
                {
                    if(_task == null)
                    {
                        _task = new Task(() =>
                        {
                            Update(root);
                        },
                        () => !_visibleController.IsRun);
                    }

                    if (!_task.IsCallRun)
                    {
                        _task.Start();
                    }
                }
                else
                {
                    // The controller is shown when the toggle is on and it is hidden, and hidden
                    // when the toggle is off and it is shown. In any other case nothing changes.
                    if (_toggle.isOn && !_visibleController.IsShow)
                    {
                        _visibleController.Show();
                    }
                    else if (!_toggle.isOn && _visibleController.IsShow)
                    {
                        _visibleController.Hide();
                    }
                }

            }
        }

        [SerializeField][UsedImplicitly] private TextMeshProUGUI _slaveRewardValue;
        [SerializeField][UsedImplicitly] private TextMeshProUGUI _masterRewardValue;
        [SerializeField][UsedImplicitly] private GameObject _togglesContent;
        [SerializeField][UsedImplicitly] private Button _sendBtn;
        [SerializeField][UsedImplicitly] private Text _rewardsTaked;
        [SerializeField][UsedImplicitly] private Text _code;

        [SerializeField] private ToggleElement[] _toggleElements;

        private long _slaveReward;
        private long _masterReward;

        /// <summary>
        /// Stays at 1 unless the config supplies maxRewards; ShowTips and the joined-players label
        /// use it.
        /// </summary>
        private int _maxRewards = 1;

        [SerializeField]
        [UsedImplicitly]
        private TextLocalizer _inputCodeMessage;

        [SerializeField]
        [UsedImplicitly]
        private CanvasGroup _inputCodeBlock;

        [SerializeField]
        [UsedImplicitly]
        private Button _enterCodeFromMessageButton;

        [SerializeField]
        [UsedImplicitly]
        private ParticleSystem _particleSystem;

        [UsedImplicitly]
        [SerializeField] private AdvancedEvent _onShowed;

        [UsedImplicitly]
        [SerializeField] private AdvancedEvent _onRemoved;

        /// <summary>
        /// Height removed from the view, and the y anchored position set, when code entry is
        /// disabled.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float _offset = 250f;

#pragma warning disable CS0414

        [HeaderAttribute("Share Sheet Properties")]
        [SerializeField]
        [UsedImplicitly]
        private eShareOptions[] _excludedOptions = new eShareOptions[0];
#pragma warning restore CS0414
        public override IEnumerator Show()
        {
            this.ExpandParent();
            if (_onShowed != null)
            {
                _onShowed.Invoke();
            }

            _particleSystem.Play();

            return base.Show();
        }

        /// <summary>
        /// The particles stop before removal, and _onRemoved fires only after yielding
        /// base.Remove().
        /// </summary>
        public override IEnumerator Remove()
        {
            _particleSystem.Stop();

            yield return base.Remove();

            if (_onRemoved != null)
            {
                _onRemoved.Invoke();
            }
        }

        [UsedImplicitly]
        protected override IEnumerator LoadData()
        {
            // Unlike ReferralRewardView.MaxRewards, the config is read on every load. Entries that
            // are missing leave the current field values unchanged.
            var configs = InstanceBase<ConfigManager>.Instance.ServerConfigs;
            if (configs.ContainsKey(ReferralNofitications.Key))
            {                
                var config = configs[ReferralNofitications.Key][0];
                var maxRewardsPath = config["maxRewards"];
                if (maxRewardsPath != null)
                {
                    _maxRewards = maxRewardsPath.ToInt();
                }
                var rewardsPath = config["rewards"];
                if (rewardsPath != null)
                {
                    var slaveRewardPath = rewardsPath.TryGetByPath("slave", "chips");
                    if (slaveRewardPath != null)
                    {
                        _slaveReward = slaveRewardPath.ToLong();
                        _slaveRewardValue.SetText(String.Format("<sprite=0>{0}", _slaveReward.ToString()));
                    }

                    var masterRewardPath = rewardsPath.TryGetByPath("master", "chips");
                    if (masterRewardPath != null)
                    {
                        _masterReward = masterRewardPath.ToLong();
                        _masterRewardValue.text = string.Format("<sprite=0>{0}", _masterReward.ToString());
                    }
                }
            }

            _code.text = PlayerDataStorage.Referal.Code;

            // A stored master means the player has already entered someone's code, so the entry
            // area is removed.
            if (!string.IsNullOrEmpty(PlayerDataStorage.Referal.Master))
            {
                DisableEnterReferal();
            }
            else
            {
                // For example, 49 games makes entry available and 50 does not. An unavailable
                // block is made invisible and stops receiving raycasts.
                var isAvailable = PlayerDataStorage.LastStatistics.Games < MaxGamesCountToGetBonus;
                var message = isAvailable ? "REFERRAL_VIEW_INPUT_INVITE_MESSAGE" : "REFERRAL_VIEW_INPUT_INVITE_MESSAGE_NO_AVAILABLE";
                _inputCodeMessage.SetText(message);
                _inputCodeBlock.blocksRaycasts =
                    isAvailable;
                if(isAvailable)
                {
                    _inputCodeBlock.alpha = 1f;
                }
                else
                {
                    _inputCodeBlock.alpha = 0f;
                }

                UpdateToggles(true);
            }
            UpdateCurrentRewardTaked();

            return base.LoadData();
        }

        public void EnterCodeFromMessage()
        {
            ShowViewHandler.ShowContentDialog<EnterCodeFromMessageDialog>("EnterCodeFromMessageDialog", "REFERRAL_ENTER_CODE_FROM_MESSAGE_TITLE",
                 (contentDialog, go) => 
                 {
                     contentDialog.BackgroundSprite = null;
                     contentDialog.MaskAlpfa =200f / 255f;

                     var layoutElement = go.GetComponent<UnityEngine.UI.LayoutElement>();
                     if (layoutElement != null && layoutElement.preferredWidth > 0)
                     {
                         contentDialog.SetWidht(layoutElement.preferredWidth);
                     }
                 });
        }

        public void DisableEnterReferal()
        {
            // The inactive toggles content serves as the already-done marker. Without it, each
            // call would subtract _offset from the height again.
            if (!_togglesContent.activeSelf)
            {
                return;
            }
            _togglesContent.SetActive(false);

            for (int i = 0; i < _toggleElements.Length; i++)
            {
                // Only the first toggle element is left on; all the others are turned off and
                // faded out.
                _toggleElements[i].ChangeActive(gameObject, i == 0);
            }

            var rTransform = (RectTransform)transform;
            // For example, a height of 900 with _offset 250 becomes 650, and the view moves to y
            // 250.
            rTransform.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, rTransform.sizeDelta.y - _offset);
            rTransform.anchoredPosition = new Vector2(0f, _offset);
            rTransform.ForceUpdateRectTransforms();

            this.ExpandParent();
        }

        public void ShowTips()
        {
            // The help text template receives the master reward, the slave reward and the maximum
            // reward count, in that order.
            string message = string.Format(ResourcesService.Translate("REFERRAL_HELP_MESSAGE"), _masterReward, _slaveReward, _maxRewards);
            ShowViewHandler.ShowContentDialog<LongTextView>("HelpDialog", "REFERRAL_HELP_MESSAGE_TITLE",
               (contentDialog, go) =>
               {
                   var textView = go.GetComponent<LongTextView>();
                   textView.Text = message;                   
               });
        }

        /// <summary>
        /// Passing false does nothing; true re-syncs every toggle element with its toggle.
        /// </summary>
        public void UpdateToggles(bool active)
        {
            if (!active)
            {
                return;
            }

            for (int i = 0; i < _toggleElements.Length; i++)
            {
                _toggleElements[i].Update(gameObject);
            }
        }

        public void Copy()
        {
            UniClipboard.SetText(PlayerDataStorage.Referal.Code);
        }

        public void Share()
        {
            // The {chips} and {code} placeholders are replaced as plain text rather than through
            // string.Format; the invitee reward is formatted first.
            string message = ResourcesService.Translate("REFERRAL_VIEW_SHARE_MESSAGE").Replace("{chips}", _slaveReward.ToString().GetCompleteFormattedString()).Replace("{code}", PlayerDataStorage.Referal.Code);

            var shareSheet = new ShareSheet();
            shareSheet.Text = message;
            
            shareSheet.ExcludedShareOptions = _excludedOptions;
            // The share popover is anchored at the last touch position before the share sheet
            // opens.
            NPBinding.UI.SetPopoverPointAtLastTouchPosition();

            NPBinding.Sharing.ShowView(shareSheet, FinishedSharing);
        }

        private void FinishedSharing(eShareResult result)
        {
        }

        public void UpdateCurrentRewardTaked()
        {
            int taked = PlayerDataStorage.Referal.Slaves;
            // Slaves is the stored invited-player count, which ReferralRewardView updates from
            // SlaveAdded notifications.
            _rewardsTaked.text = string.Format(ResourcesService.Translate("REFERRAL_PLAYERS_JOIN_LABEL"), taked, _maxRewards);
        }

        /// <summary>
        /// Close is overridden with an empty body, so calling it on this view does nothing.
        /// </summary>
        [UsedImplicitly]
        protected override void Close()
        {
        }
    }
}
