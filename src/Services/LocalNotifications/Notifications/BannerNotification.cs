/*
 * Schedules one notification for a fixed end moment, compared against UTC now. The title is picked
 * at random from two translated keys at construction, and UpdateTimer moves the end moment. The
 * notification pushes only while that moment is still in the future.
 */
using System;
using Assets.Scripts.Services.Resources;

namespace Services.LocalNotifications.Notifications
{
    class BannerNotification : ILocalNotification
    {
        /// <summary>
        /// Because it is subtracted from DateTime.UtcNow, this is expected to be a UTC time.
        /// </summary>
        private DateTime _timeEnd;

        public BannerNotification(string notificationId, DateTime timeEnd)
        {
            _timeEnd = timeEnd;
            Id = notificationId;
            string[] titles =
            {
                ResourcesService.Translate("LOCAL_NOTIFICATION_DAILYBONUS_TITLE_1"),
                ResourcesService.Translate("LOCAL_NOTIFICATION_DAILYBONUS_TITLE_2")
            };
            // System.Random.Next(2) returns 0 or 1, so the title is fixed for this instance once
            // it is built.
            AndroidSetting = new Android.Setting(titles[new Random().Next(titles.Length)], Android.NotificationIcon.Bell);
        }

        public void UpdateTimer(DateTime time)
        {
            _timeEnd = time;
        }

        public string Id { get; private set; }

        public TimeSpan[] TimeSpans
        {
            // Computed on every read, so the single delay shrinks as time passes; after
            // UpdateTimer it follows the new end.
            get { return new[] { _timeEnd - DateTime.UtcNow }; }
        }

        /// <summary>
        /// Once the end has passed, the span would be negative, and this condition stops the push.
        /// </summary>
        public bool ConditionsPush => (_timeEnd - DateTime.UtcNow).TotalMilliseconds > 0;
        public Android.Setting AndroidSetting { get; private set; }

        public string GetMessage()
        {
            return ResourcesService.Translate("LOCAL_NOTIFICATION_DAILYBONUS_1");
        }
    }
}
