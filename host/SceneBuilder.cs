using System;
using System.Collections.Generic;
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
            var type = Game.GetType(typeName);
            if (type == null)
            {
                _report("missing class " + typeName + " (not built yet): its object is left out");
                return new Root(null, null);
            }

            var go = new GameObject(type.Name);
            go.SetActive(false);
            _roots.Add(go);
            return new Root(go, go.AddComponent(type));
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

            public Root(GameObject gameObject, Component component)
            {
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

            /// <summary>Another component of the scene's on the same object.</summary>
            public Root With(string typeName)
            {
                var type = Game.GetType(typeName);
                return GameObject == null || type == null ? new Root(null, null) : new Root(GameObject, GameObject.AddComponent(type));
            }
        }
    }
}
