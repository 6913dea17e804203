namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The "ServerInput" scene, loaded beside the table's (SceneSwitcher): the table's input from the game, which turns
        /// the model's messages (the server's online, the local rules' offline) into the table's moves, ready flags and the
        /// player's actions.
        /// </summary>
        private static void ServerInput(SceneBuilder s)
        {
            s.Add("GameTableCore.Inputs.ServerTableInput");
        }
    }
}
