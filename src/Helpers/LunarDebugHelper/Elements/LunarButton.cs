/*
 * Registers a named action in the Lunar console that runs a callback and removes it by the same
 * name. The id only identifies the element, and the one-argument form uses it as the name too.
 */
using System;
using LunarConsolePlugin;

namespace Helpers.LunarDebugHelper.Elements
{
    public class LunarButton : LunarElement
    {
        private readonly Action _onClick;
        private readonly string _name;

        public LunarButton(string id, Action onClick) : this(id, id, onClick) {}

        public LunarButton(string id, string name, Action onClick) : base(id)
        {
            _name = name;
            _onClick = onClick;
        }

        public override void Register()
        {
            // Registered and unregistered by _name, not by Id, so the display name is the key in
            // the console.
            LunarConsole.RegisterAction(_name, _onClick);
        }

        public override void Unregister()
        {
            LunarConsole.UnregisterAction(_name);
        }
    }
}
