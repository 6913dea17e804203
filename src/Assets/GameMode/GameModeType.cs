namespace Assets.GameMode
{
    public enum GameModeType
    {
        /// <summary>
        /// Singleplayer is 0, so it is the default for an unset field.
        /// </summary>
        Singleplayer = 0,
        Multiplayer = 1,
        Offline = Singleplayer,
        Normal = Multiplayer,
        /// <summary>
        /// Read by the table's components; the lobby starts the demonstration game as Singleplayer
        /// with ScenesSharedData.IsDemonstrationGame set, so nothing selects these two.
        /// </summary>
        Demo = 2,
        SingleplayerReview = 3
    }
}
