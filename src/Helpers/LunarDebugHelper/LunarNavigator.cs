/*
 * Keeps every console menu by id, along with a stack of menu ids for Back. The static constructor
 * registers the main menu and hooks the console events. Opening the console clears its variable
 * registry and shows the main menu. Closing it deactivates the current menu and clears it. AddMenu
 * adds a button to the main menu for each other menu. ChangeMenu deactivates the old menu before
 * activating the new one, so at most one menu's entries are registered at a time.
 */
using System.Collections.Generic;
using Helpers.LunarDebugHelper.Elements;
using LunarConsolePlugin;
using LunarConsolePluginInternal;

namespace Helpers.LunarDebugHelper
{
    public static class LunarNavigator
    {
        /// <summary>
        /// Root menu: it has no back button, opening it empties the history, and AddMenu puts the
        /// buttons for all other menus here.
        /// </summary>
        private const string MainMenuId = "main_menu";

        private static readonly Dictionary<string, LunarMenu> _lunarMenus;
        private static readonly Stack<string> _history;
        public static LunarMenu CurrentMenu { get; private set; }

        static LunarNavigator()
        {
            _lunarMenus = new Dictionary<string, LunarMenu>();
            _history = new Stack<string>();

            // Registered first, so AddMenu can always find the main menu when it adds buttons for
            // later menus.
            AddMenu(new LunarMenu(MainMenuId, false,
                new LunarElement[]
                {
                    new LunarLabel("main_menu.version", "Версия:", GetBuildVersion),
                }));

            LunarConsole.onConsoleClosed += () =>
            {
                CurrentMenu?.Deactivate();
                CurrentMenu = null;
            };

            LunarConsole.onConsoleOpened += () =>
            {
                if (LunarConsole.instance != null)
                {
                    CRegistry registry = LunarConsole.instance.registry;
                    // Clears variables left in the registry, such as those LunarField added,
                    // before the main menu is shown.
                    registry.Clear();
                }

                ChangeMenu(_lunarMenus[MainMenuId], false);
            };
        }

        private static string GetBuildVersion()
        {
            return ApplicationSetting.Version;
        }


        public static LunarMenu AddMenu(LunarMenu menu)
        {
            // Replaces any menu already stored under this id.
            _lunarMenus[menu.Id] = menu;

            if (CurrentMenu != null && CurrentMenu.Id == menu.Id)
            {
                // If the replaced menu is on screen, the new instance takes its place.
                ChangeMenu(menu);
            }

            if (menu.Id != MainMenuId)
            {
                LunarMenu mainMenu = _lunarMenus[MainMenuId];
                // Each call for a non-main id appends a new button, including for an id added
                // before; the button captures this instance, not the id. Adding it also calls
                // SetDirty on the main menu.
                mainMenu.Elements.Add(new LunarButton("button." + menu.Id, menu.Id, () => { ChangeMenu(menu); }));
            }


            return menu;
        }

        public static LunarMenu GetMenu(string menuId)
        {
            if (_lunarMenus.ContainsKey(menuId))
            {
                return _lunarMenus[menuId];
            }

            // An unknown id creates an empty menu with a back button, stores it and adds its
            // button to the main menu.
            return AddMenu(new LunarMenu(menuId));
        }

        internal static bool IsCurrentMenu(LunarMenu parent)
        {
            return parent != null && IsCurrentMenu(parent.Id);
        }

        public static void RemoveMenu(string id)
        {
            // Only the dictionary entry is removed; Back skips its id if it is still in the
            // history.
            if (_lunarMenus.ContainsKey(id))
            {
                _lunarMenus.Remove(id);
            }
        }

        public static void Show()
        {
            LunarConsole.Show();
        }

        public static void Hide()
        {
            LunarConsole.Hide();
        }

        public static void ChangeMenu(LunarMenu menu)
        {
            ChangeMenu(menu, true);
        }

        /// <summary>
        /// With pushHistory, the menu that was open is pushed to the history; opening the main menu
        /// clears the history.
        /// </summary>
        public static void ChangeMenu(LunarMenu menu, bool pushHistory)
        {
            // Example: main, then A, then B pushes "main_menu" and then "A"; Back returns to A,
            // and a second Back reaches main, which clears the history.
            if (menu.Id == MainMenuId)
            {
                _history.Clear();
            }
            else if (pushHistory && CurrentMenu != null)
            {
                _history.Push(CurrentMenu.Id);
            }

            // The old menu is deactivated first so its actions are gone before the new menu
            // registers its own.
            CurrentMenu?.Deactivate();
            CurrentMenu = menu;
            CurrentMenu.Activate();
        }

        public static void Back()
        {
            // Ids of removed menus are popped and skipped; with an empty history Back does
            // nothing.
            while (_history.Count > 0)
            {
                string prevMenu = _history.Pop();
                if (_lunarMenus.ContainsKey(prevMenu))
                {
                    // The menu being left is not pushed, so pressing Back again goes further back.
                    ChangeMenu(_lunarMenus[prevMenu], false);
                    return;
                }
            }
        }

        public static bool IsCurrentMenu(string menuName)
        {
            return CurrentMenu != null && CurrentMenu.Id == menuName;
        }


    }
}
