/*
 * Chooses between single-player and multiplayer implementations of the controller and model based
 * on GameMode. Each property re-evaluates GameMode on every access, so changing the mode redirects
 * all later calls without caching; callers must set GameMode before using them. Singleplayer maps
 * to ControllerAdapter and ModelAdapter, Multiplayer to MultiplayerController and
 * MultiplayerModel, and any other value throws ArgumentOutOfRangeException.
 */
using Assets.Multiplayer;
using System;
using Zentenex.Architecture.BaseClasses;

namespace Assets.GameMode
{
    public static class GameLogicSelector
    {
        public static GameModeType GameMode { get; set; }

        public static IController Controller
        {
            get
            {
                switch (GameMode)
                {
                    case GameModeType.Singleplayer:
                        return ControllerAdapter.Instance;
                    case GameModeType.Multiplayer:
                        return MultiplayerController.Instance;
                    default:
                        throw new ArgumentOutOfRangeException("GameMode", GameMode, null);
                }
            }
        }

        public static IModel Model
        {
            get
            {
                switch (GameMode)
                {
                    case GameModeType.Singleplayer:
                        return ModelAdapter.Instance;
                    case GameModeType.Multiplayer:
                        return MultiplayerModel.Instance;
                    default:
                        throw new ArgumentOutOfRangeException("GameMode", GameMode, null);
                }
            }
        }

        /// <summary>
        /// For single-player the instance alone is not enough: InitModel must also have created the
        /// model.
        /// </summary>
        public static bool IsModelInitialized
        {
            get
            {
                switch (GameMode)
                {
                    case GameModeType.Singleplayer:
                        return ModelAdapter.IsInitialized && ModelAdapter.Instance.Model != null;
                    case GameModeType.Multiplayer:
                        return MultiplayerModel.IsInitialized;
                    default:
                        throw new ArgumentOutOfRangeException("GameMode", GameMode, null);
                }
            }
        }
    }
}
