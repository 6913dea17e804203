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
        Normal = Multiplayer
    }
}
