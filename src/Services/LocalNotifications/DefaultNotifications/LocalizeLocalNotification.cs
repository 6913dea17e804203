/*
 * Holds one notification whose messages come from translating localization keys once, when it is
 * built. GetMessage returns one of those translations at random. ConditionsPush calls the optional
 * delegate or defaults to true. The Android setting defaults to the product name with a bell icon
 * unless one is passed in.
 */
using System;
using Assets.Scripts.Services.Resources;
using UnityEngine;

namespace Services.LocalNotifications.DefaultNotifications
{
    public class LocalizeLocalNotification : ILocalNotification
    {
        public string Id { get; private set; }
        public TimeSpan[] TimeSpans { get; private set; }

        public bool ConditionsPush => _conditions?.Invoke() ?? true;
        public Android.Setting AndroidSetting { get; private set; }

        private readonly System.Func<bool> _conditions;
        private readonly string[] _messages;

        public LocalizeLocalNotification(string id, TimeSpan[] timeSpans, string[] localizeKeys, System.Func<bool> conditions = null)
        {
            Id = id;
            TimeSpans = timeSpans;
            // Keys are translated at construction, so the stored messages stay in the language
            // active at that moment.
            _messages = new string[localizeKeys.Length];
            for (int i = 0; i < _messages.Length; i++)
            {
                _messages[i] = ResourcesService.Translate(localizeKeys[i]);
            }
            _conditions = conditions;
            AndroidSetting =
                new Android.Setting(Application.productName,
                    Android.NotificationIcon.Bell);
        }

        /// <summary>
        /// Runs the other constructor first, then replaces the default Android setting with the
        /// given one.
        /// </summary>
        public LocalizeLocalNotification(string id, TimeSpan[] timeSpans, string[] localizeKeys, Android.Setting androidSetting, System.Func<bool> conditions = null)
            : this(id, timeSpans, localizeKeys, conditions)
        {
            AndroidSetting = androidSetting;
        }

        public string GetMessage()
        {
            // The upper bound is exclusive for integer Random.Range, so every stored message can
            // be returned.
            return _messages[UnityEngine.Random.Range(0, _messages.Length)];
        }
    }
}
