/*
 * Holds a dialog's title and message and announces dialogs opening and closing through a static
 * event. LoadData raises the event with true, then asks subclasses for the title and message,
 * keeping the current value whenever a hook returns the "NoneKey" marker. Close raises the event
 * with false and destroys the dialog's GameObject.
 */
using System;
using Zentenex.Architecture.MVVM;
using UnityEngine;

namespace Zentenex.Modules.DialogsManager.Base
{
    public class DialogModelView : ModelView
    {
        /// <summary>
        /// Static, so a single subscriber hears every dialog open (true) and close (false).
        /// </summary>
        public static event Action<bool> CreateOrDesroyAction;

        private string _title;
        private string _message;
        
        public virtual void LoadData()
        {
            CreateOrDesroyAction?.Invoke(true);
            _getTitle();
            _getMessage();
        }
        protected virtual string GetTitle()
        {
            // Returning the marker leaves the title unchanged; subclasses override this to supply
            // their own.
            return "NoneKey";
        }

        protected virtual string GetMessage()
        {
            return "NoneKey";
        }

        private void _getTitle()
        {
            var title = GetTitle();
            if (title == "NoneKey")
            {
                return;
            }

            _title = title;
        }

        private void _getMessage()
        {
            var message = GetMessage();
            if (message == "NoneKey")
            {
                return;
            }

            _message = message;
        }

        #region ModelViewProperties

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public string Message
        {
            get => _message;
            set => _message = value;
        }
        #endregion
    
        public virtual void Close()
        {
            CreateOrDesroyAction?.Invoke(false);
            UnityEngine.Object.Destroy(GameObject);
        }
    }
}
