using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Builds a scene's root objects as a scene file would: each object is made inactive, its components added and its
    /// serialized references filled, and all of them are activated together at the end, so that Awake runs in order.
    /// Types are named, not referenced, so a class that does not build yet is reported and skipped.
    /// </summary>
    sealed class SceneBuilder
    {
        private static readonly System.Reflection.Assembly Game = typeof(Object).Assembly;
        private readonly List<GameObject> _roots = new List<GameObject>();
        private readonly Action<string> _report;

        public SceneBuilder(Action<string> report)
        {
            _report = report;
        }

        /// <summary>A root object named after the component's class, holding that component.</summary>
        public Root Add(string typeName)
        {
            var type = Find(typeName);
            if (type == null)
                return new Root(this, null, null);

            var go = new GameObject(type.Name);
            go.SetActive(false);
            _roots.Add(go);
            return new Root(this, go, go.AddComponent(type));
        }

        private Type Find(string typeName)
        {
            var type = Game.GetType(typeName);
            if (type == null)
                _report("missing class " + typeName + " (not built yet): its object is left out");
            return type;
        }

        /// <summary>Activates the roots in the order they were added: their Awake and OnEnable run now, Start on the next frame.</summary>
        public void Activate()
        {
            foreach (var go in _roots)
                go.SetActive(true);
            _roots.Clear();
        }

        public sealed class Root
        {
            public readonly GameObject GameObject;
            public readonly Component Component;
            private readonly SceneBuilder _builder;

            public Root(SceneBuilder builder, GameObject gameObject, Component component)
            {
                _builder = builder;
                GameObject = gameObject;
                Component = component;
            }

            /// <summary>Blank placeholders for the scene references the code needs ("a.b" reaches into the object in a).</summary>
            public Root Fill(params string[] fieldPaths)
            {
                if (Component != null)
                    Placeholders.Fill(Component, fieldPaths);
                return this;
            }

            /// <summary>A blank prefab for the reference at the end of the path.</summary>
            public Root Prefab(string fieldPath)
            {
                if (Component != null)
                    Placeholders.FillPrefab(Component, fieldPath);
                return this;
            }

            /// <summary>The field at the path refers to the object at another path (one scene object referenced twice).</summary>
            public Root Share(string fieldPath, string sourcePath)
            {
                if (Component != null)
                    Placeholders.Share(Component, fieldPath, sourcePath);
                return this;
            }

            /// <summary>
            /// A plain value the scene must set for the code to go on at all (no other value lets it run); every other
            /// plain value stays at its default.
            /// </summary>
            public Root Set(string field, object value)
            {
                if (Component != null)
                    FieldOf(Component, field).SetValue(Component, value);
                return this;
            }

            /// <summary>The field refers to another root's component, as a scene wires two of its objects.</summary>
            public Root Link(string field, Root other)
            {
                if (Component != null && other.Component != null)
                    FieldOf(Component, field).SetValue(Component, other.Component);
                return this;
            }

            /// <summary>The component's field, declared by its class or a base class.</summary>
            private static FieldInfo FieldOf(Component component, string field)
            {
                var type = component.GetType();
                while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
                    type = type.BaseType;
                return type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }

            /// <summary>A blank prefab of the named class appended to the list at the path (a template the code asks for by type).</summary>
            public Root Template(string listPath, string typeName)
            {
                var type = _builder.Find(typeName);
                if (Component == null || type == null)
                    return new Root(_builder, null, null);
                var prefab = Placeholders.AddPrefab(Component, listPath, type);
                return new Root(_builder, prefab.gameObject, prefab);
            }

            /// <summary>A child object holding the named component (part of a prefab's or object's hierarchy).</summary>
            public Root Child(string typeName)
            {
                var type = _builder.Find(typeName);
                if (GameObject == null || type == null)
                    return new Root(_builder, null, null);
                var child = new GameObject(type.Name, typeof(RectTransform));
                child.transform.SetParent(GameObject.transform, false);
                return new Root(_builder, child, child.AddComponent(type));
            }

            /// <summary>Another component of the scene's on the same object.</summary>
            public Root With(string typeName)
            {
                var type = _builder.Find(typeName);
                return GameObject == null || type == null ? new Root(_builder, null, null) : new Root(_builder, GameObject, GameObject.AddComponent(type));
            }
        }
    }
}
