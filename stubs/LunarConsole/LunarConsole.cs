// Stand-in for Lunar Mobile Console (LunarConsolePlugin): the console, its actions and variables, kept in memory with no overlay UI.
using System;
using System.Collections.Generic;
using LunarConsolePluginInternal;

namespace LunarConsolePlugin
{
    [Flags]
    public enum CFlags
    {
        None = 0,
        Hidden = 1 << 1,
        NoArchive = 1 << 2
    }

    /// <summary>A console variable: a float value with a name, a unique id and change delegates.</summary>
    public class CVar
    {
        private static int _nextId;
        private readonly List<Action<CVar>> _delegates = new List<Action<CVar>>();
        private float _value;

        public CVar(string name, float defaultValue, CFlags flags = CFlags.None)
        {
            Id = ++_nextId;
            Name = name;
            DefaultValue = _value = defaultValue;
            Flags = flags;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public float DefaultValue { get; private set; }
        public CFlags Flags { get; private set; }

        /// <summary>Setting a different value calls the delegates, in the order they were added.</summary>
        public float FloatValue
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                foreach (var d in _delegates.ToArray()) d(this);
            }
        }

        public CVar AddDelegate(Action<CVar> del)
        {
            if (del != null) _delegates.Add(del);
            return this;
        }
    }

    public class LunarConsole
    {
        private static readonly LunarConsole _instance = new LunarConsole();
        private readonly Dictionary<string, Action> _actions = new Dictionary<string, Action>();

        public static LunarConsole instance { get { return _instance; } }

        public static event Action onConsoleOpened;
        public static event Action onConsoleClosed;

        public readonly CRegistry registry = new CRegistry();

        public static bool isConsoleOpen { get; private set; }

        public static void Show()
        {
            if (isConsoleOpen) return;
            isConsoleOpen = true;
            if (onConsoleOpened != null) onConsoleOpened();
        }

        public static void Hide()
        {
            if (!isConsoleOpen) return;
            isConsoleOpen = false;
            if (onConsoleClosed != null) onConsoleClosed();
        }

        /// <summary>Adds an action button under the name, replacing one already there.</summary>
        public static void RegisterAction(string name, Action action) { _instance._actions[name] = action; }

        public static void UnregisterAction(string name) { _instance._actions.Remove(name); }

        /// <summary>Stand-in only: presses the named action button, as a tap in the console would. False if none.</summary>
        public static bool PressAction(string name)
        {
            Action action;
            if (!_instance._actions.TryGetValue(name, out action)) return false;
            if (action != null) action();
            return true;
        }
    }
}

namespace LunarConsolePluginInternal
{
    /// <summary>The variables that the console shows, by id.</summary>
    public class CRegistry
    {
        private readonly LunarConsolePlugin.CVarList _vars = new LunarConsolePlugin.CVarList();

        public LunarConsolePlugin.CVarList cvars { get { return _vars; } }

        /// <summary>Registering a variable that is already there does nothing.</summary>
        public void Register(LunarConsolePlugin.CVar cvar)
        {
            if (_vars.Find(cvar.Id) == null) _vars.Add(cvar);
        }

        public void RemoveVariable(LunarConsolePlugin.CVar cvar) { _vars.Remove(cvar.Id); }

        public void Clear() { _vars.Clear(); }
    }
}
