/*
 * Shows a read-only value as a console action titled with the name followed by the value. The
 * value is read only in Register, so the title refreshes only when the menu is registered again;
 * OnValueChange does that through the attached menu. A click runs the given callback or, with
 * copyOnClick, copies the current value to the clipboard.
 */
using System;
using LunarConsolePlugin;

namespace Helpers.LunarDebugHelper.Elements
{
    public class LunarLabel : LunarElement
    {
        private readonly string _name;
        private readonly Func<string> _value;
        private readonly Action _onClick;
        private LunarMenu _parent;
        /// <summary>
        /// Exact title used at registration, kept because the value may change before Unregister
        /// needs the same string.
        /// </summary>
        private string _currentName;


        public LunarLabel(string id, Func<string> value, Action onClick = null) : this(id, id, value, onClick) { }

        public LunarLabel(string id, string name, Func<string> value, Action onClick = null) : base(id)
        {
            _name = name;
            _value = value;
            _onClick = onClick;
        }

        /// <summary>
        /// True replaces the callback with a clipboard copy; false leaves no click action.
        /// </summary>
        public LunarLabel(string id, string name, Func<string> value, bool copyOnClick) : this(id, name, value)
        {
            if (copyOnClick)
            {
                _onClick = CopyOnClick;
            }
        }

        private void CopyOnClick()
        {
            if (_value != null)
            {
                UniClipboard.SetText(_value());
            }
        }

        public override void Register()
        {
            // Without a value function the label is never registered, _currentName stays null and
            // Unregister does nothing.
            if (_value == null)
                return;

            // Example: name "Count:" and a value of "5" give the title "Count: 5".
            _currentName = _name + ' ' + _value();

            LunarConsole.RegisterAction(_currentName, OnClick);
        }

        public override void Unregister()
        {
            if (_currentName != null)
            {
                LunarConsole.UnregisterAction(_currentName);
            }
        }

        public void OnValueChange()
        {
            // Needs AttachMenu first; with no parent the check is false and nothing refreshes.
            if (LunarNavigator.IsCurrentMenu(_parent))
            {
                _parent.SetDirty();
            }
        }

        private void OnClick()
        {
            if (_onClick != null)
            {
                _onClick();
            }
        }

        public void AttachMenu(LunarMenu menu)
        {
            _parent = menu;
        }
    }
}
