using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The player's part in the start: on the sign-in panel, a new player presses "new game" once, as a tap does
    /// (pointer down, up and click on the button's object, then the click animation's events).
    /// </summary>
    sealed class User
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Type AuthPanel = typeof(Object).Assembly.GetType("Assets.Scripts.PreloaderUI.PreloaderAuthView");
        private readonly Action<string> _report;
        private bool _signedUp;

        public User(Action<string> report)
        {
            _report = report;
        }

        public void Act()
        {
            if (_signedUp || AuthPanel == null)
                return;
            var panel = Object.FindObjectOfType(AuthPanel) as Component;
            if (panel == null || !(bool)AuthPanel.GetProperty("IsVisible", Members).GetValue(panel))
                return;
            var button = AuthPanel.GetField("_newGameButton", Members).GetValue(panel) as Component;
            if (button == null || !button.gameObject.activeInHierarchy)
                return;
            _report("user: presses \"new game\" on the sign-in panel");
            Tap(button.gameObject);
            _signedUp = true;
        }

        internal static void Tap(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = target };
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);

            // A ButtonClick raises its click from the events of its Animator's click animation, which no asset here
            // holds: the host raises them, begin then complete, as that animation would.
            var clickButton = target.GetComponent<ButtonClick>();
            if (clickButton != null)
            {
                clickButton.OnClickBegin();
                clickButton.OnClickComplite();
            }
        }
    }
}
