/*
 * Holds debug-build flags as static properties. Most of them read and write ConsoleFormer's flags,
 * so both names share one value. Awake sets the card change timeout only in debug builds.
 */
using Helpers.LunarDebugHelper.Elements;
using JetBrains.Annotations;
using LunarConsolePlugin;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Scripts.Helpers.LunarDebugHelper
{
    public class LunarInit : MonoBehaviour
    {
        private LunarLabel _currentServerLabel;

        #region trash

        /// <summary>
        /// Reads and writes ConsoleFormer.IsOnlyBotsGame directly; no separate copy is kept here.
        /// </summary>
        public static bool IsOnlyBotsGame
        {
            get => ConsoleFormer.IsOnlyBotsGame;
            set => ConsoleFormer.IsOnlyBotsGame = value;
        }
       
        public static bool NeedToResetTutorial
        {
            get => ConsoleFormer.NeedToResetTutorial;
            // The getter is public, but only this class can set the forwarded value.
            private set => ConsoleFormer.NeedToResetTutorial = value;
        }

        public bool IsShowTutorialOnLaunch
        {
            get => ConsoleFormer.IsShowTutorialOnLaunch;
            set => ConsoleFormer.IsShowTutorialOnLaunch = value;
        }

        public static bool NeedToShowTouchInfo { get; private set; }

        public static bool NeedToShowLastPingInfo { get; private set; }

        public static bool IsCardSystemExceptionText { get; set; }

        /// <summary>
        /// Stays at 0 unless Awake runs in a debug build and sets it to 0.2.
        /// </summary>
        public static float ChangeCardTimeout { get; private set; }

        #endregion

        private static string _gameReplayName = string.Empty;
        private static int _spammMessagess = 100;

        #region Monobehaviour

        private void Awake()
        {
            // In other builds Awake returns here and leaves all values at their defaults.
            if (!Debug.isDebugBuild)
            {
                return;
            }

            ChangeCardTimeout = 0.2f;
        }
        #endregion
    }
}
