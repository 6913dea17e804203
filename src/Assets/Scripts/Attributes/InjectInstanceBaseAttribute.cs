/*
 * Fills fields marked with InjectInstanceBase with the current instance of their InstanceBase
 * singleton, using reflection. For each field it walks the field type's base classes up to the
 * generic InstanceBase type. It then reads that type's static IsInitialized property and private
 * static _instance field, and caches the lookups per type. Fields are assigned only when the
 * singleton reports itself initialized; otherwise they keep their value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectInstanceBaseAttribute : Attribute
    {
    }

    public static class InjectInstanceBaseExtensions
    {
        private static readonly Type InjectType;
        private static readonly string Mask;
        private static readonly Dictionary<Type, ClassMeta> Meta;

        static InjectInstanceBaseExtensions()
        {
            InjectType = typeof(InjectInstanceBaseAttribute);
            Meta = new Dictionary<Type, ClassMeta>();
            string typeNameString = typeof(InstanceBase<>).Name;
            // A generic type's Name ends in a backtick and the arity ("InstanceBase`1"), so
            // dropping two characters leaves "InstanceBase".
            Mask = typeNameString.Substring(0, typeNameString.Length - 2);
        }

        public static void InjectInstanceBase<T>(this T target, bool inherit = false)
        {
            // Fields come from the compile-time type T, so fields declared only on a more derived
            // runtime type are not considered.
            FieldInfo[] fieldInfos = typeof(T).GetFields(BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            for (int i = 0; i < fieldInfos.Length; i++)
            {
                BindField(target, fieldInfos[i], inherit);
            }
        }

        /// <summary>
        /// Checks run cheapest first: arrays and types with no InstanceBase ancestor are skipped
        /// before the attribute lookup.
        /// </summary>
        private static void BindField(object target, FieldInfo field, bool inherit)
        {
            Type type = field.FieldType;
            if (type.IsArray)
            {
                return;
            }
            Type rootType = GetRootType(type);
            if (rootType == null)
            {
                return;
            }
            object[] injectTypes = field.GetCustomAttributes(InjectType, inherit);
            if (injectTypes.Length == 0)
            {
                return;
            }
            // The cache key is the closed generic type, e.g. InstanceBase<Foo>, since each closed
            // type has its own static instance.
            if (!Meta.ContainsKey(rootType))
            {
                Meta[rootType] = new ClassMeta(rootType);
            }
            var meta = Meta[rootType];
            // An uninitialized singleton leaves the field untouched; calling again after
            // initialization fills it.
            if (meta.IsInitialized())
            {
                field.SetValue(target, meta.Instance());
            }
        }

        private static Type GetRootType(Type type)
        {
            // Stops at the first generic type or the first type whose name starts with
            // "InstanceBase"; for Foo : InstanceBase<Foo> it returns InstanceBase<Foo>, and a type
            // with no such ancestor ends at object's null base and returns null.
            while (!type.IsGenericType && !type.Name.StartsWith(Mask))
            {
                if (type.BaseType == null)
                {
                    return null;
                }
                type = type.BaseType;
            }
            return type;
        }

        /// <summary>
        /// Holds the reflected IsInitialized property and _instance field so each lookup by name
        /// happens once per root type.
        /// </summary>
        private struct ClassMeta
        {
            private readonly PropertyInfo IsInitializedPropertyInfo;

            private readonly FieldInfo InstanceFieldInfo;

            public ClassMeta(Type type)
            {
                IsInitializedPropertyInfo = type.GetProperty("IsInitialized", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Static);
                InstanceFieldInfo = type.GetField("_instance", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Static);
            }

            public bool IsInitialized()
            {
                return (bool)IsInitializedPropertyInfo.GetValue(null, null);
            }

            public object Instance()
            {
                return InstanceFieldInfo.GetValue(null);
            }
        }
    }
}
