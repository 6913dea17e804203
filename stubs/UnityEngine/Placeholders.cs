// Stand-in for UnityEngine (Unity engine): blank objects in place of the references a scene file would set (Placeholders, a stand-in-only name, used by the host).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// No scene files exist here: a host fills the serialized references that the code needs in order to go on with blank
    /// objects of the field's type. A component gets a child GameObject holding a new one, a GameObject a blank child,
    /// a ScriptableObject a new instance, a Sprite/Texture/Material a blank one; lists and arrays are made empty.
    /// Fill before the target's GameObject is activated, as a scene sets its references before Awake.
    /// </summary>
    public static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static GameObject s_Prefabs;

        /// <summary>Fills each named field of <paramref name="target"/> that is still null; "a.b" fills b on the object in a.</summary>
        public static void Fill(Object target, params string[] fieldPaths)
        {
            foreach (var path in fieldPaths) Walk(target, path, false);
        }

        /// <summary>
        /// Fills a prefab reference: the blank object is made active under an inactive holder kept across scenes, so it
        /// never wakes itself and its copies (Instantiate) come out active, as a prefab asset's do.
        /// </summary>
        public static void FillPrefab(Object target, string fieldPath) { Walk(target, fieldPath, true); }

        /// <summary>Sets the field at <paramref name="fieldPath"/> to the object already at <paramref name="sourcePath"/> (filled if still null): one scene object referenced from two places.</summary>
        public static void Share(Object target, string fieldPath, string sourcePath)
        {
            var source = Walk(target, sourcePath, false);
            int dot = fieldPath.LastIndexOf('.');
            var owner = dot < 0 ? target : Walk(target, fieldPath.Substring(0, dot), false);
            var name = fieldPath.Substring(dot + 1);
            var field = FindField(owner.GetType(), name);
            if (field == null) throw new ArgumentException("Placeholders: " + owner.GetType().FullName + " has no serialized field " + name);
            field.SetValue(owner, source);
        }

        static object Walk(object owner, string path, bool prefab)
        {
            var names = path.Split('.');
            for (int i = 0; i < names.Length; i++)
            {
                var field = FindField(owner.GetType(), names[i]);
                if (field == null) throw new ArgumentException("Placeholders: " + owner.GetType().FullName + " has no serialized field " + names[i]);
                var value = field.GetValue(owner);
                if (value == null || value is Object o && !o)
                {
                    value = Make(field.FieldType, names[i], prefab && i == names.Length - 1 ? PrefabHolder : ParentOf(owner));
                    field.SetValue(owner, value);
                }
                owner = value;
            }
            return owner;
        }

        /// <summary>
        /// Appends a blank prefab of <paramref name="type"/> to the list or array at <paramref name="listPath"/> (an entry
        /// of a scene's list that the code asks for by type) and returns its component.
        /// </summary>
        public static Component AddPrefab(Object target, string listPath, Type type)
        {
            int dot = listPath.LastIndexOf('.');
            var owner = dot < 0 ? target : Walk(target, listPath.Substring(0, dot), false);
            var name = listPath.Substring(dot + 1);
            var field = FindField(owner.GetType(), name);
            if (field == null) throw new ArgumentException("Placeholders: " + owner.GetType().FullName + " has no serialized field " + name);
            var prefab = (Component)Make(type, type.Name, PrefabHolder);
            var list = field.GetValue(owner);
            if (field.FieldType.IsArray)
            {
                var old = (Array)list ?? Array.CreateInstance(field.FieldType.GetElementType(), 0);
                var grown = Array.CreateInstance(field.FieldType.GetElementType(), old.Length + 1);
                old.CopyTo(grown, 0);
                grown.SetValue(prefab, old.Length);
                field.SetValue(owner, grown);
            }
            else
            {
                if (list == null) field.SetValue(owner, list = Activator.CreateInstance(field.FieldType));
                ((IList)list).Add(prefab);
            }
            return prefab;
        }

        static Transform PrefabHolder
        {
            get
            {
                if (!s_Prefabs) { s_Prefabs = new GameObject("Prefabs"); s_Prefabs.SetActive(false); Object.DontDestroyOnLoad(s_Prefabs); }
                return s_Prefabs.transform;
            }
        }

        /// <summary>A blank object of <paramref name="type"/>; a component or GameObject is made as a child of <paramref name="parent"/> (a root when null).</summary>
        public static object Make(Type type, string name, Transform parent)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = (object)parent != null && parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
                if ((object)parent != null) go.transform.SetParent(parent, false);
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.transform;
                if (type == typeof(RectTransform)) return go.AddComponent<RectTransform>();
                return go.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(Sprite)) { var s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
            if (type == typeof(Material)) return new Material(Shader.Find("UI/Default")) { name = name };
            var made = Activator.CreateInstance(type, true);
            if (made is Object obj) obj.name = name;
            return made;
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsStatic) return f;
            }
            return null;
        }

        static Transform ParentOf(object owner)
        {
            if (owner is GameObject go) return go.transform;
            if (owner is Component c) return c.transform;
            return null;
        }
    }
}
