using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services.LocalNotifications.Android
{
    /// <summary>
    /// Schedules system notifications. Each one gets its own id; CancelAll drops every scheduled
    /// notification that has not been shown.
    /// </summary>
    public static class NotificationServices
    {
        private static readonly List<NotificationParams> _scheduled = new List<NotificationParams>();
        private static int _lastId;

        /// <summary>
        /// Schedules a notification shown after delay with the app icon as its large icon; returns
        /// its id.
        /// </summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor,
            NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            var notification = new NotificationParams
            {
                Id = ++_lastId,
                Delay = delay,
                Title = title,
                Message = message,
                Ticker = message,
                SmallIcon = smallIcon,
                SmallIconColor = smallIconColor,
                LargeIcon = "app_icon"
            };
            _scheduled.Add(notification);
            return notification.Id;
        }

        public static void CancelAll()
        {
            _scheduled.Clear();
        }
    }
}
