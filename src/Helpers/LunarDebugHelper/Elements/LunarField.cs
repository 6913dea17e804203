/*
 * Shows one console variable while its menu is active by adding it to the console registry and
 * removing it again.
 */
using LunarConsolePlugin;

namespace Helpers.LunarDebugHelper.Elements
{
    public class LunarField : LunarElement
    {
        private readonly CVar _var;

        public LunarField(string id, CVar var) : base(id)
        {
            _var = var;
        }

        public override void Register()
        {
            // With no console instance, both registering and removing do nothing.
            if (LunarConsole.instance != null)
            {
                LunarConsole.instance.registry.Register(_var);
            }
        }

        public override void Unregister()
        {
            if (LunarConsole.instance != null)
            {
                LunarConsole.instance.registry.RemoveVariable(_var);
            }
        }
    }
}
