namespace Assets.Multiplayer.Social
{
    /// <summary>
    /// Типы состояний статуса приглашения
    /// </summary>
    public enum RoomInviteReceiverStatus
    {
        /// <summary>
        /// Не в игре, оффлайн
        /// </summary>
        Offline,

        /// <summary>
        /// В игре, не в комнате
        /// </summary>
        Online,

        /// <summary>
        /// В комнате
        /// </summary>
        Room,

        /// <summary>
        /// В игре
        /// </summary>
        Game
    }
}
