namespace Host
{
    /// <summary>The root objects of the table's scenes, loaded when a game starts: its shared UI, the table and the input scene.</summary>
    static class TableScenes
    {
        public static bool Build(string scene, SceneBuilder s)
        {
            switch (scene)
            {
                case "GameTableUI":
                    s.Add("Assets.Scripts.UI.UIScenes.SharedUIScene");
                    return true;
                case "GameTable":
                    s.Add("GameTableCore.Systems.GameTableSystem");
                    s.Add("GameTableCore.Systems.CardsSystem");
                    s.Add("GameTableCore.Systems.PlayerInputSystem");
                    return true;
                case "ServerInput":
                    s.Add("GameTableCore.Inputs.ServerTableInput");
                    return true;
                default:
                    return false;
            }
        }
    }
}
