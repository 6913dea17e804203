namespace Services.ServerNotifications
{
    /// <summary>
    /// Handles server notifications of one kind. OnNotificationRecived returns true when it has
    /// taken the notification; the handler then calls ServerNotificationsManager.CompleteExecute
    /// once the player has seen it.
    /// </summary>
    public abstract class BaseNotification
    {
        public abstract string Id { get; }

        /// <summary>
        /// Offers the handler the waiting notifications it can take.
        /// </summary>
        public abstract void Validate(ServerNotificationsManager service);

        public abstract bool OnNotificationRecived(ServerNotification notification);

        public BaseNotification Initialize(ServerNotificationsManager service)
        {
            Validate(service);
            return this;
        }

        /// <summary>
        /// Offers every waiting notification of this type to the handler, oldest first.
        /// </summary>
        protected void InternalValidate(ServerNotificationsManager service, string type)
        {
            service.Offer(this, type);
        }
    }
}
