using System.Collections;
using System.Reflection;

namespace Host
{
    /// <summary>
    /// A second start in the same process (as tests run it) begins, as each play session in the engine does, without
    /// the statics of the previous run that would hold it back: DontDestroy's names of kept objects (the previous run's,
    /// destroyed), by which it would destroy the new Dispatcher; the player preferences and the client save read from
    /// the previous data folder; the shared UI scenes and navigator layers (destroyed); the lobby's "shown once" flag; the
    /// dispatcher's actions that the previous run's objects queued as they were destroyed.
    /// </summary>
    static class Domain
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly Game = typeof(UnityEngine.Object).Assembly;

        public static void Reload()
        {
            (Game.GetType("DontDestroy")?.GetField("Links", Statics)?.GetValue(null) as IDictionary)?.Clear();
            Game.GetType("Zentenex.Helper.ClientOnlySaver")?.GetField("_saveHashtable", Statics)?.SetValue(null, null);
            typeof(UnityEngine.PlayerPrefs).GetField("s_Values", Statics)?.SetValue(null, null);
            foreach (var field in new[] { "Scenes", "LoadingCallbacks" })
                (Game.GetType("Assets.Scripts.UI.UIScenes.SharedUISceneHelper")?.GetField(field, Statics)?.GetValue(null) as IDictionary)?.Clear();
            Game.GetType("Assets.Scripts.UI.UIScenes.SharedUISceneHelper")?.GetField("_activeId", Statics)?.SetValue(null, null);
            (Game.GetType("UINavigator.Core.LayersController")?.GetField("_layers", Statics)?.GetValue(null) as IDictionary)?.Clear();
            Game.GetType("Assets.Scripts.UI.Lobby.LobbyUISystem")?.GetProperty("WasActivated", Statics)?.SetValue(null, false);
            var queued = Game.GetType("Assets.Scripts.Dispatcher")?.GetField("_actions", Statics)?.GetValue(null);
            queued?.GetType().GetMethod("Clear").Invoke(queued, null);
            // Each singleton's "initialised" flag: a new instance must complete its own initialisation.
            var singleton = Game.GetType("Zentenex.Architecture.BaseClasses.InstanceBase`1");
            foreach (var type in Game.GetTypes())
                for (var t = type.BaseType; t != null; t = t.BaseType)
                    if (t.IsGenericType && !t.ContainsGenericParameters && t.GetGenericTypeDefinition() == singleton)
                        t.GetProperty("IsCompleteItilialize", Statics)?.SetValue(null, false);
        }
    }
}
