/*
 * Builds a console button that switches to the menu whose id matches its own. The menu is looked
 * up when the button is clicked, and GetMenu creates it if it does not exist yet.
 */
namespace Helpers.LunarDebugHelper.Elements
{
    public class LunarConsoleNavigateButton : LunarButton
    {
        public LunarConsoleNavigateButton(string id) : base(id,
            () => { LunarNavigator.ChangeMenu(LunarNavigator.GetMenu(id)); }) {}

        public LunarConsoleNavigateButton(string id, string name) : base(id, name,
            () => { LunarNavigator.ChangeMenu(LunarNavigator.GetMenu(id)); }) {}
    }
}
