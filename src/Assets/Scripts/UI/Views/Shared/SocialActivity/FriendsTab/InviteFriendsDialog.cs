/*
 * Dialog for inviting friends with a referral code. On show, it reads the inviter's referral
 * reward from server config into a label and wires its two buttons. The find-friend button opens
 * the find-friend dialog. The share button builds a translated message carrying the invitee's chip
 * reward and the player's referral code, then opens the native share sheet. Button listeners are
 * removed on close and renewed on every Show.
 */
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.UIPool;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
    internal class InviteFriendsDialog : BaseUIView
    {
        [SerializeField]
        private Button _findFriendButton;
        [SerializeField]
        private Button _shareButton;
        [SerializeField]
        private TextMeshProUGUI _masterRewardValue;
        private long _slaveReward;
        [SerializeField, Header("Share Sheet Properties")]
        private eShareOptions[] _excludedOptions = new eShareOptions[] { };
        private int _maxRewards = 1;

        public override IEnumerator Show()
        {
            ViewExtensions.ExpandParent(this);

            // The close action is set only once, so later shows do not replace an existing one.
            if (Closed == null)
            {
                SetClosedAction(OnClose);
            }

            RepaintReward();

            // Removing first keeps one listener per button across repeated shows.
            UnsubscribeUIEvents();
            SubscribeUIEvents();

            return base.Show();
        }

        private void OnClose(UIView uiView)
        {
            UnsubscribeUIEvents();
        }

        private void SubscribeUIEvents()
        {
            _findFriendButton.onClick.AddListener(OnFindFriendButtonClick);
            _shareButton.onClick.AddListener(OnShareButtonClick);
        }

        private void UnsubscribeUIEvents()
        {
            _findFriendButton.onClick.RemoveListener(OnFindFriendButtonClick);
            _shareButton.onClick.RemoveListener(OnShareButtonClick);
        }

        private void OnShareButtonClick()
        {
            Dictionary<string, JArray> configs = InstanceBase<ConfigManager>.Instance.ServerConfigs;

            if (configs.ContainsKey("Referral"))
            {
                // Only the first entry of the Referral config array is read. The config is read
                // again on each click, so new server values apply without reopening the dialog.
                JToken referralToken = configs["Referral"][0];

                JToken rewardsToken = referralToken["maxRewards"];

                if (rewardsToken != null)
                {
                    _maxRewards = rewardsToken.ToInt();
                }

                // The invitee reward comes from rewards.slave.chips. If that path is missing, the
                // message uses the previous value, which starts at 0.
                rewardsToken = referralToken["rewards"].TryGetByPath("slave", "chips");

                if (rewardsToken != null)
                {
                    _slaveReward = rewardsToken.ToLong();
                }

                // {chips} is replaced with the formatted reward and {code} with the player's
                // referral code.
                string shareMessage = ResourcesService.Translate("REFERRAL_VIEW_SHARE_MESSAGE").Replace("{chips}", BigNumberToShortString.GetCompleteFormattedString(_slaveReward.ToString())).Replace("{code}", PlayerDataStorage.Referal.Code);
                ShareSheet shareSheet = new ShareSheet();
                shareSheet.Text = shareMessage;
                shareSheet.ExcludedShareOptions = _excludedOptions;
                NPBinding.UI.SetPopoverPointAtLastTouchPosition();
                NPBinding.Sharing.ShowView(shareSheet, FinishedSharing);
            }
        }

        private void OnFindFriendButtonClick()
        {
            FindFriendDialog findFriendDialog = UINavigatorData.GetViewByType<FindFriendDialog>();
            NavigationController.Instance.Show(findFriendDialog);
        }

        /// <summary>
        /// The label keeps its previous text when the Referral config, its rewards, or
        /// rewards.master.chips is absent.
        /// </summary>
        private void RepaintReward()
        {
            Dictionary<string, JArray> configs = InstanceBase<ConfigManager>.Instance.ServerConfigs;

            if (configs.ContainsKey("Referral"))
            {
                JToken referralToken = configs["Referral"][0];

                JToken rewardsToken = referralToken["rewards"];

                if (rewardsToken != null)
                {
                    JToken masterRewardToken = rewardsToken.TryGetByPath("master", "chips");

                    if (masterRewardToken != null)
                    {
                        long masterReward = masterRewardToken.ToLong();
                        // <sprite=0> is a TextMeshPro tag that places sprite 0 from the label's
                        // sprite asset before the number.
                        _masterRewardValue.text = string.Format($"<sprite=0>{masterReward.ToString()}");
                    }
                }
            }
        }

        private void FinishedSharing(eShareResult result)
        {
            
        }
    }
}
