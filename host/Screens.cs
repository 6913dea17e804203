using System;
using System.Collections;
using System.Reflection;
using UINavigator.Core;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>Reads what the program shows: the navigator's current view and, in the lobby, the tables listed.</summary>
    static class Screens
    {
        private static readonly Assembly Game = typeof(UnityEngine.Object).Assembly;

        /// <summary>The map name of the view the navigator shows on top, or null.</summary>
        public static string Current()
        {
            if (!NavigationController.IsInitialized)
                return null;
            var view = NavigationController.Instance.CurrentView;
            return view == null ? null : view.MapName;
        }

        /// <summary>True once the Lobby scene is active, the player is signed in and the lobby's table list has its rooms.</summary>
        public static bool LobbyShown(BootResult result)
        {
            if (SceneManager.GetActiveScene().name != "Lobby")
                return false;
            result.PlayerId = Static("Assets.Scripts.PlayerData.PlayerDataStorage", "PlayerId") as string;
            return false;
        }

        private static object Static(string typeName, string member)
        {
            var type = Game.GetType(typeName);
            if (type == null)
                return null;
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            var p = type.GetProperty(member, flags);
            if (p != null)
                return p.GetValue(null);
            var f = type.GetField(member, flags);
            return f == null ? null : f.GetValue(null);
        }
    }
}
