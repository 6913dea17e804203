/*
 * Shows referral reward notifications one at a time from a first-in, first-out queue inside the
 * reward dialog. Push only enqueues. Draw dequeues the next notification, updates the stored
 * referral data (the master id or the invited-player count), and shows its message and chip
 * reward. OnTakeClicked credits the chips, reports the notification id as completed to the server
 * notifications manager, and then draws the next queued item or marks itself closing and hides the
 * dialog. IsClosing lets ReferralNofitications start a new dialog rather than push into one that
 * is going away.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Services.ServerNotifications;
using TMPro;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Referal
{
    [UsedImplicitly]
    public class ReferralRewardView : BaseUIView
    {
        [SerializeField][UsedImplicitly] private Text _rewardsTaked;
        [SerializeField][UsedImplicitly] private Text _message;
        [SerializeField][UsedImplicitly] private TextMeshProUGUI _reward;

        private string _idNotif;
        private long _addChips;

        private readonly Queue<ServerNotification> _notifications = new Queue<ServerNotification>();

		public override IEnumerator Show()
		{
            this.ExpandParent();
            return base.Show();
		}

        /// <summary>
        /// -1 marks the value as not yet read. MaxRewards reads the server config once and caches
        /// the result.
        /// </summary>
        private int _maxRewards = -1;

        private int MaxRewards
        {
            get
            {
                // The value falls back to 1 when there is no "Referral" config or no maxRewards
                // entry. With maxRewards 5, every later read returns 5.
                if (_maxRewards == -1)
                {
                    var configs = InstanceBase<ConfigManager>.Instance.ServerConfigs;
                    if (configs.ContainsKey(ReferralNofitications.Key))
                    {
                        var config = configs[ReferralNofitications.Key][0];
                        var maxRewardsPath = config["maxRewards"];
                        _maxRewards = maxRewardsPath?.ToInt() ?? 1;
                    }
                    else
                    {
                        _maxRewards = 1;
                    }
                }
                return _maxRewards;
            }
        }

        public bool IsClosing { get; private set; } = false;

        public void Push(ServerNotification notification)
        {
            _notifications.Enqueue(notification);
        }

        public void Draw()
        {
            // Draw needs at least one queued notification; Dequeue on an empty queue throws
            // InvalidOperationException.
            var notification = _notifications.Dequeue();
            _idNotif = notification.Id;
            var data = notification.Data;
            string textKey;
            // The chip reward path is read before the subtype switch and applied only after a
            // known subtype sets the message.
            var rewardPath = notification.Data.TryGetByPath("reward", "chips");
            var notifType = data["info"].ToString();
            switch (notifType)
            {
                case ReferralNofitications.MasterAddedKey:
                    textKey = "REFERRAL_REWARD_VIEW_MASTER_ADDED";
                    _rewardsTaked.text = string.Empty;
                    // The master id is stored only when the notification carries an "id" entry.
                    var master = data["id"];
                    if (master != null)
                    {
                        PlayerDataStorage.Referal.UpdateMaster(master.ToString());
                    }
                    break;
                case ReferralNofitications.SlaveAddedKey:
                    textKey = "REFERRAL_REWARD_VIEW_SLAVE_ADDED";
                    var slaves = data["slaves"];
                    // A server-sent count of invited players overwrites the stored one; without one
                    // the stored count stays.
                    PlayerDataStorage.Referal.Slaves = slaves?.ToInt() ?? PlayerDataStorage.Referal.Slaves;
                    // The label appears only when the server sent a count. For slaves 3 and
                    // MaxRewards 5, the label template receives 3 and 5.
                    _rewardsTaked.text = slaves != null ? string.Format(ResourcesService.Translate("REFERRAL_PLAYERS_JOIN_LABEL"), PlayerDataStorage.Referal.Slaves, MaxRewards) : string.Empty;
                    break;
                default:
                    // An unknown subtype returns before the message and reward change, so the
                    // previous text stays, although _idNotif already holds this notification's id.
                    return;
            }

            _message.text = ResourcesService.Translate(textKey);
            if (rewardPath != null)
            {
                _addChips = rewardPath.ToLong();
                _reward.text = string.Format("<sprite=0>{0}", _addChips.ToString());
            }
            else
            {
                // Without a reward entry, taking adds 0 chips; the reward text keeps whatever it
                // showed before.
                _addChips = 0;
            }
        }

        public void OnTakeClicked()
        {
            // The id is captured before Draw can overwrite _idNotif, so the deferred Execute
            // completes the notification that was just taken.
            string id = _idNotif;

            // The reward is added to the locally stored total; for example, 1000 chips plus a 500
            // reward sends 1500.
            InstanceBase<LobbyManager>.Instance.UpdateChipsAmount(PlayerDataStorage.Chips + _addChips);
            InstanceBase<ServerNotificationsManager>.Execute(() =>
            {
                InstanceBase<ServerNotificationsManager>.Instance.CompleteExecute(id);
            });

            if (_notifications.Count > 0)
            {
                Draw();
            }
            else
            {
                IsClosing = true;
                NavigationController.Instance.Hide("ReferralRewardDialog");
            }
        }
    }
}
