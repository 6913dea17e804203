namespace Assets.Scripts.GameTableUI.Views.Notifications
{
    /// <summary>
    /// Kinds of social notices. Each value is the server's event name, which is also the key of
    /// the notice's show time and the type a Notification switches on.
    /// </summary>
    public static class NotificationsType
    {
        public const string RoomInvite = "RoomInvite";
        public const string EvtMessage = "EvtMessage";
        public const string AcceptInvite = "AcceptInvite";
        public const string EvtAcceptInvite = "EvtAcceptInvite";
        public const string EvtDeclineInvite = "EvtDeclineInvite";
        public const string EvtInvite = "EvtInvite";
        public const string SocialFriendAdded = "SocialFriendAdded";
    }
}
