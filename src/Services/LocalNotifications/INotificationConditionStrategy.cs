namespace Services.LocalNotifications
{
    /// <summary>
    /// Decides whether a reminder is still worth pushing.
    /// </summary>
    public interface INotificationConditionStrategy
    {
        bool Condition();
    }
}
