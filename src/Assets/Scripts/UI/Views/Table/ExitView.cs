/*
 * Provides the content of the exit-table dialog, with Exit and Continue handlers. SetData receives
 * the two actions under the key constants. Each handler runs its action on the next frame through
 * the Dispatcher and asks the navigation controller to hide ExitTableDialog. _isClicked blocks a
 * second press until that hide reports completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using UI.Views.UI_Near;
using UINavigator.Core.UIViewComponents;

namespace Assets.Scripts.UI.Views.Table
{
    public class ExitView : BaseUIView, IMessageContent
    {
        public const string ButtonActionKey = "ButtonAction";
        public const string ButtonContinueActionKey = "ButtonContinueAction";

        private Action _onButtonClick;
        private Action _onButtonClickContinue;
        private bool _isClicked;

        protected override IEnumerator LoadData()
        {
            this.ExpandParent();
            return base.LoadData();
        }

        public void Exit()
        {
            // Both handlers share this flag, so after Exit a Continue press is also ignored until
            // the dialog has been hidden.
            if (_isClicked)
                return;
            
            _isClicked = true;
            
            // The action is deferred, so the hide request below is issued before the action runs.
            Dispatcher.DeferredInvoke(Dispatcher.TypeDeferredInvoke.NextFrame, () =>
            {
                _onButtonClick?.Invoke();
            });
            
            NavigationController.Instance.Hide(UIType.ExitTableDialog, view =>
            {
                // Reset in the hide completion, so a reused view accepts clicks again.
                _isClicked = false;
            });
        }

        public void Continue()
        {
            if (_isClicked)
                return;
            
            _isClicked = true;
            
            Dispatcher.DeferredInvoke(Dispatcher.TypeDeferredInvoke.NextFrame, () =>
            {
                _onButtonClickContinue?.Invoke();
            });

            NavigationController.Instance.Hide(UIType.ExitTableDialog, view =>
            {
                _isClicked = false;
            });
        }

        public void SetData(Dictionary<string, object> data)
        {
            // Unknown keys are ignored. A value that is not an Action makes the cast throw
            // InvalidCastException. A null value just clears the action, which ?.Invoke then
            // skips.
            foreach (var item in data)
            {
                switch (item.Key)
                {
                    case ButtonActionKey:
                        _onButtonClick = (Action)item.Value;
                        break;
                    case ButtonContinueActionKey:
                        _onButtonClickContinue = (Action)item.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Empty override, so the base Close logic is not run.
        /// </summary>
        protected override void Close()
        {
        }
    }
}
