/*
 * Schedules reminder notifications at a fixed time of day on chosen day offsets, counted from the
 * player's first recorded entry. Start runs inside the callbacks passed to the ClientOnlySaver and
 * LocalNotificationsManager Execute calls. It picks the push condition from Condition, loads or
 * initialises the first-entry time, hooks Save so that time is written back, and registers with
 * the manager. The manager then reads TimeSpans, ConditionsPush, AndroidSetting and GetMessage
 * when it schedules.
 */
using System;
using System.Globalization;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.Networking;

namespace Services.LocalNotifications.Android
{
    public class RemainderLocalNotification : MonoBehaviour, ILocalNotification
    {
        [SerializeField]
        private string _notificationId;
        private INotificationConditionStrategy _conditionStrategy;
        public Strategy Condition;
        [HideInInspector] public int Hours;
        [HideInInspector] public int Minutes;
        [HideInInspector] public int Seconds;
        public int[] Days;
        public string[] RemindedStrings;
        public string[] RemindedTitleStrings;

        /// <summary>
        /// Invariant-culture text of the first-entry moment; it is set in Start and must be set
        /// before TimeSpans is read, since DateTime.Parse of null throws.
        /// </summary>
        private string _firstTimeEntered;

        public enum Strategy
        {
            None,
            IsntPurchased,
            Dayly
        }
        
        public string Id => _notificationId;
        
        public TimeSpan[] TimeSpans
        {
            get
            {
                DateTime now = DateTime.Now;
                // TimeSpansCalculator.Calc takes only Hour, Minute and Second from this value.
                DateTime notificationTimeStamp = new DateTime(2000, 1, 1, Hours, Minutes, Seconds);
                TimeSpansCalculator calculator = new TimeSpansCalculator();
                // Example: first entered 1 Jan 10:00, Hours 20, Days {1, 3}, now 2 Jan 12:00 gives
                // spans of 8 hours (2 Jan 20:00) and 56 hours (4 Jan 20:00).
                TimeSpan[] timeSpans = calculator.Calc(DateTime.Parse(_firstTimeEntered, CultureInfo.InvariantCulture), now, notificationTimeStamp, Days);
                // Debug builds return an empty array, so the manager schedules nothing from this
                // reminder.
                if (Debug.isDebugBuild)
                {
                    timeSpans = new TimeSpan[0];
                }
                return timeSpans;
            }
        }

        /// <summary>
        /// With no strategy set the reminder is always allowed to push.
        /// </summary>
        public bool ConditionsPush => _conditionStrategy?.Condition() ?? true;

        public Setting AndroidSetting
        {
            get
            {
                // Unity's integer Random.Range excludes its upper bound, so any title index in the
                // array can be picked.
                string title = ResourcesService.Translate(RemindedTitleStrings[UnityEngine.Random.Range(0, RemindedTitleStrings.Length)]);
                return new Setting(title, NotificationIcon.Message);
            }
        }

        public string GetMessage()
        {
            return ResourcesService.Translate(RemindedStrings[UnityEngine.Random.Range(0, RemindedStrings.Length)]);
        }

        private void Start()
        {
            InstanceBase<ClientOnlySaver>.Execute(clientOnlySaver =>
            {
                switch (Condition)
                {
                    // Only IsntPurchased creates a strategy; None, Dayly and any other value leave
                    // it null, which makes ConditionsPush true.
                    case Strategy.None:
                        _conditionStrategy = null;
                        break;
                    case Strategy.IsntPurchased:
                        _conditionStrategy = new NotificationConditionIsPurchasedStrategy();
                        break;
                    case Strategy.Dayly:
                        _conditionStrategy = null;
                        break;
                    default:
                        _conditionStrategy = null;
                        break;
                }

                ISmartHashtable smartHashtable = clientOnlySaver.SmartHashtable;
                // On the first run the current time is used; Save writes it back, so later runs
                // keep the same first-entry moment.
                _firstTimeEntered = smartHashtable.GetString("firstTimeEntered",
                    DateTime.Now.ToString(CultureInfo.InvariantCulture));
                // The strategy and first-entry time are set before registering, so the manager
                // sees complete values when it reads them.
                ClientOnlySaver.OnSaveClientData += Save;
                InstanceBase<LocalNotificationsManager>.Execute(notificationManager =>
                {
                    notificationManager.RegisterNotification(this);
                });
            });
        }

        private void Save(ISmartHashtable smartHashtable)
        {
            smartHashtable.SetString("firstTimeEntered", _firstTimeEntered);
        }
    }
}
