namespace Services.LocalNotifications.Android
{
    /// <summary>
    /// Status-bar icons the app ships for its notifications.
    /// </summary>
    public enum NotificationIcon
    {
        Bell,
        Message
    }
}
