// Stand-in for UnityEngine (Unity engine): Object.Instantiate's copy, a deep copy of a hierarchy and of its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>
    /// Copies as Unity's Instantiate does: a GameObject (or a component's GameObject) with all its children and
    /// components; serialized fields are copied (public or [SerializeField] in scripts, every field in the engine's own
    /// types), lists, arrays and [Serializable] classes deeply, and references to objects inside the copied hierarchy
    /// point to their copies. Fields that Unity does not serialize keep the values the new object's constructor gave.
    /// </summary>
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)go == null) return CloneLoose(original);

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(go.transform, map);
            root.name = go.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) { CopyFields(src, pair.Value, map, 0); if (src is Behaviour b) ((Behaviour)pair.Value).m_Enabled = b.m_Enabled; }
            // Only the copies get OnAfterDeserialize here, while Unity's Instantiate also calls
            // OnBeforeSerialize on the original's receivers before it copies them.
            foreach (var pair in map) if (pair.Value is ISerializationCallbackReceiver r) try { r.OnAfterDeserialize(); } catch (Exception e) { Debug.LogException(e); }

            // Place the copy, still without lifecycle calls, then wake it as Unity does.
            var rt = root.transform;
            if ((object)parent != null)
            {
                bool wasActive = root.m_ActiveSelf; root.m_ActiveSelf = false;
                rt.SetParent(parent, worldSpace);
                root.m_ActiveSelf = wasActive;
            }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            foreach (var c in map.Values.OfType<Component>().ToList()) Engine.ComponentAddedQuiet(c);
            Engine.RefreshHierarchy(root);
            return map.TryGetValue(original, out var copy) ? copy : root;
        }

        static GameObject CloneTree(Transform src, Dictionary<Object, Object> map)
        {
            var sgo = src.gameObject;
            var go = new GameObject(sgo.name, src is RectTransform);
            go.m_ActiveSelf = sgo.m_ActiveSelf;
            go.tag = sgo.tag; go.layer = sgo.layer; go.isStatic = sgo.isStatic; go.hideFlags = sgo.hideFlags;
            var t = go.transform;
            t.CopyFrom(src);
            map[sgo] = go; map[src] = t;
            foreach (var c in sgo.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy;
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); continue; }
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                copy.OnAttached();
                map[c] = copy;
            }
            foreach (var child in src.m_Children)
            {
                if (child.m_Destroyed) continue;
                var cgo = CloneTree(child, map);
                var ct = cgo.transform;
                ct.m_Parent = t; t.m_Children.Add(ct);
            }
            return go;
        }

        static Object CloneLoose(Object original)
        {
            Object copy;
            if (original is Material m) copy = new Material(m);
            else
            {
                var t = original.GetType();
                copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? (Object)Activator.CreateInstance(t, true) : (Object)RuntimeHelpers.GetUninitializedObject(t);
                copy.NewIdentity();
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                if (copy is ScriptableObject && !Engine.FindObjects(typeof(ScriptableObject), true).Contains(copy)) Engine.RegisterLoose(copy);
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) { Engine.Call(copy, "Awake"); Engine.Call(copy, "OnEnable"); }
            return copy;
        }

        static bool IsEngineType(Type t)
        {
            var ns = t.Namespace ?? "";
            if (ns.StartsWith("UnityEngine.UI.Extensions")) return false;
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro" || ns.StartsWith("DG.Tweening");
        }
        static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsInitOnly || fi.IsLiteral || fi.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                        if (IsEngineType(t) || fi.IsPublic || fi.IsDefined(typeof(SerializeField), false) || fi.IsDefined(typeof(SerializeReference), false)) list.Add(fi);
                    }
                return s_Fields[type] = list.ToArray();
            }
        }
        /// <summary>
        /// What Unity's serializer gives a new script: a serialized field left null gets an empty string, array or list,
        /// or a new instance of its [Serializable] class (a UnityEvent, say); references to objects stay null.
        /// </summary>
        internal static void InitSerialized(object o, int depth)
        {
            // Null serializable classes are filled only six levels deep here (depth 0 to 5), while
            // Unity's serializer goes down to its limit of ten levels.
            if (depth > 5) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (IsEngineType(f.DeclaringType) || f.GetValue(o) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = string.Empty;
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    v = Activator.CreateInstance(t, true);
                    InitSerialized(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map, depth);
                if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
            }
        }
        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            // A script's serializable struct: its references are copied as a class's are (a boxed copy).
            if (t.IsValueType && (!t.IsSerializable || IsEngineType(t) || (t.Namespace ?? "").StartsWith("System") || depth >= 10)) return v;
            if (t.IsValueType)
            {
                var r = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            if (v is Array a)
            {
                // A multi-dimensional array gets a shallow clone here, while Unity does not
                // serialize such arrays, so its copy keeps the value the constructor gave.
                if (a.Rank != 1) return a.Clone();
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, depth); r.SetValue(ReferenceEquals(e, Skip) ? null : e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) { var e = Copy(item, map, depth); r.Add(ReferenceEquals(e, Skip) ? null : e); }
                return r;
            }
            if (depth < 10 && t.IsClass && t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
            {
                // The copy keeps the value's runtime type, and each reference is copied on its
                // own. Unity copies a plain serialized field as its declared type, and keeps
                // objects shared between [SerializeReference] fields shared.
                var r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return Skip;
        }
    }
}
