using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>The player's taps after the start, for a caller driving a job (a test, say): on the objects the program shows.</summary>
    public static class Hands
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Taps the named child control of the first live object of the named class; false if it is not there.</summary>
        public static bool TapChild(string typeName, string childName)
        {
            var owner = Find(typeName);
            var child = owner == null ? null : FindDeep(owner.transform, childName);
            if (child == null || !child.gameObject.activeInHierarchy)
                return false;
            User.Tap(child.gameObject);
            return true;
        }

        /// <summary>
        /// Taps the button in the view's field; the view's prefab calls <paramref name="method"/> on click (a call set in
        /// the prefab, which no asset here holds), so the host adds that call once to the shown copy first.
        /// </summary>
        public static bool TapButton(string typeName, string buttonField, string method)
        {
            var view = Find(typeName);
            if (view == null || !view.gameObject.activeInHierarchy)
                return false;
            var button = view.GetType().GetField(buttonField, Members).GetValue(view) as Button;
            if (button == null || !button.interactable)
                return false;
            if (!Wired.TryGetValue(button, out _))
            {
                button.onClick.AddListener(Call(view, method));
                Wired.Add(button, view);
            }
            User.Tap(button.gameObject);
            return true;
        }

        /// <summary>
        /// Adds, once, the call a prefab sets on the named child button of the shown view of the named class (no asset here
        /// holds it, and a view's copy keeps no call added at run time); false while no such view is shown.
        /// </summary>
        public static bool WireChild(string typeName, string childName, string method)
        {
            return WireChild(typeName, childName, view => Call(view, method));
        }

        /// <inheritdoc cref="WireChild(string, string, string)"/>
        public static bool WireChild(string typeName, string childName, Func<Component, UnityEngine.Events.UnityAction> call)
        {
            var view = Find(typeName);
            var button = view == null || !view.gameObject.activeInHierarchy ? null : FindDeep(view.transform, childName)?.GetComponent<Button>();
            if (button == null)
                return false;
            if (!Wired.TryGetValue(button, out _))
            {
                button.onClick.AddListener(call(view));
                Wired.Add(button, view);
            }
            return true;
        }

        /// <summary>The first live object of the named class in the program, or null.</summary>
        public static Component Find(string typeName)
        {
            var type = typeof(Object).Assembly.GetType(typeName) ?? throw new ArgumentException("no class " + typeName);
            return Object.FindObjectOfType(type) as Component;
        }

        /// <summary>The value of the owner's field, declared by its class or a base class (private ones too).</summary>
        public static object Field(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
                if (type.GetField(name, Members | BindingFlags.DeclaredOnly) is FieldInfo field)
                    return field.GetValue(owner);
            throw new MissingFieldException(owner.GetType().FullName, name);
        }

        public static T Field<T>(object owner, string name) => (T)Field(owner, name);

        /// <summary>The view's method as a button's call.</summary>
        private static UnityEngine.Events.UnityAction Call(Component view, string method)
        {
            return (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), view, method);
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Button, Component> Wired = new System.Runtime.CompilerServices.ConditionalWeakTable<Button, Component>();

        private static Transform FindDeep(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name) return child;
                var found = FindDeep(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
