using System;

namespace Services.LocalNotifications
{
    /// <summary>
    /// A reminder the app schedules while it is in the background: one system notification per
    /// time span, shown only while ConditionsPush holds.
    /// </summary>
    public interface ILocalNotification
    {
        string Id { get; }
        bool ConditionsPush { get; }
        TimeSpan[] TimeSpans { get; }
        Android.Setting AndroidSetting { get; }

        string GetMessage();
    }
}
