/*
 * Keeps the registered notifications, keyed by Id, and schedules them through the Android
 * notification services. When the application loses focus, pauses or quits, it first cancels all
 * scheduled notifications and then schedules each notification whose ConditionsPush is true, once
 * per TimeSpan. When focus returns or the pause ends, it only cancels.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Services;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Services.LocalNotifications
{
    public class LocalNotificationsManager : InstanceBase<LocalNotificationsManager>, IService
    {
        private readonly List<ILocalNotification> _notifications =
            new List<ILocalNotification>();

        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Ids must be unique: a second registration with an existing Id is logged and dropped, and
        /// the first one stays.
        /// </summary>
        public void RegisterNotification(ILocalNotification notification)
        {
            foreach (var localNotification in _notifications)
            {
                if (localNotification.Id.Equals(notification.Id))
                {
                    SyrinoLogger.LogError(
                        $"LocalNotificationsManager:: RegisterNotification error! Notification with current id(\"{notification.Id}\") alredy exists.");
                    return;
                }
            }

            _notifications.Add(notification);
        }

        /// <summary>
        /// Removes only the first notification with a matching Id; an unknown Id leaves the list
        /// unchanged.
        /// </summary>
        public void UnregisterNotification(string notificationId)
        {
            ILocalNotification notificationToRemove = null;
            foreach (var notification in _notifications)
            {
                if(!notification.Id.Equals(notificationId))
                    continue;
                notificationToRemove = notification;
                break;
            }

            if (notificationToRemove != null)
                _notifications.Remove(notificationToRemove);
        }

        /// <summary>
        /// AndroidSetting and GetMessage are read again for every span, so each scheduled copy can
        /// get a different random message.
        /// </summary>
        private void PushNotifications()
        {
            foreach (var notification in _notifications)
            {
                if (!notification.ConditionsPush)
                    continue;
                foreach (var timeSpan in notification.TimeSpans)
                {
                    Android.Setting setting = notification.AndroidSetting;
                    Android.NotificationServices.SendWithAppIcon(timeSpan, setting.Title, notification.GetMessage(),
                        UnityEngine.Color.white, setting.Icon);
                }
            }
        }

        private void ClearNotifications()
        {
            Android.NotificationServices.CancelAll();
        }

        /// <summary>
        /// Cancelling first keeps repeated pause and focus cycles from stacking duplicate
        /// notifications.
        /// </summary>
        private void PushAndClear()
        {
            ClearNotifications();
            PushNotifications();
        }
        
        public void OnApplicationFocus(bool focus)
        {
            // Leaving the app schedules the reminders; coming back cancels them, so none are
            // pending while the app is in front.
            if (!focus)
            {
                PushAndClear();
            }
            else
            {
                ClearNotifications();
            }
        }

        public void OnApplicationQuit()
        {
            PushAndClear();
        }

        public void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                PushAndClear();
            }
            else
            {
                ClearNotifications();
            }
        }
    }
}
